/*
 * Forwards up to ten string inputs to a SerialStatusComponent, each under a configured point name.
 * LogosSimplSharpInitialize creates the component. LogosSplusInitialize builds the inputs and
 * parameters and attaches one change handler to every input. FunctionMain then waits for
 * initialization and registers each usable slot with its current value. Next it configures the
 * component with the server id and path segment, and only then raises ISREADY. Until ISREADY is 1,
 * the change handler drops input changes, so the component is fed only after it has been
 * configured.
 */
using System;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_ZENLETIX_CRESTFUL_SERIAL_STATUS
{
    
    /// <summary>
    /// UserModuleClass_ZENLETIX_CRESTFUL_SERIAL_STATUS
    /// </summary>
    public class UserModuleClass_ZENLETIX_CRESTFUL_SERIAL_STATUS : Crestron.Logos.SplusObjects.SplusObject
    {
        static Crestron.SimplSharp.CCriticalSection g_criticalSection = new Crestron.SimplSharp.CCriticalSection();
        
        /// <summary>
        /// Wraps CEvent so that Reset, Set and Wait report success as the integers 1 and 0 instead
        /// of a bool.
        /// </summary>
        public class __CEvent__ : Crestron.SimplSharp.CEvent
        {
            /// <summary>
            /// CEvent constructor
            /// </summary>
            public __CEvent__() : base() {}
            
            /// <summary>
            /// Close Method
            /// </summary>
            public new void Close()
            {
                base.Close();
            }
            
            /// <summary>
            /// Reset Method
            /// </summary>
            public new int Reset()
            {
                if (base.Reset() == false)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
                
            }
            
            /// <summary>
            /// Set Method
            /// </summary>
            public new int Set()
            {
                if (base.Set() == false)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
                
            }
            
            /// <summary>
            /// Wait Method
            /// </summary>
            public new int Wait ( int timeOutInMs )
            {
                if (base.Wait( timeOutInMs ) == false)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
                
            }
            
        } // End of Class

        /// <summary>
        /// Wraps CMutex the same way, so WaitForMutex returns 1 on success and 0 otherwise.
        /// </summary>
        public class __CMutex__ : Crestron.SimplSharp.CMutex
        {
            /// <summary>
            /// CMutex Constructor
            /// </summary>
            public __CMutex__() : base() {}
            
            /// <summary>
            /// Close Method
            /// </summary>
            public new void Close()
            {
                base.Close();
            }
            
            /// <summary>
            /// ReleaseMutex Method
            /// </summary>
            public new void ReleaseMutex()
            {
                base.ReleaseMutex();
            }
            
            /// <summary>
            /// WaitForMutex Method
            /// </summary>
            public new int WaitForMutex()
            {
                if (base.WaitForMutex() == false)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
                
            }
            
        } // End of Class
        
        /// <summary>
        /// Holds no fields, so this module keeps no values in NVRAM.
        /// </summary>
        [Crestron.Logos.SplusObjects.SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : Crestron.Logos.SplusObjects.SplusStructureBase
        {
        
            
            public SplusNVRAM( Crestron.Logos.SplusObjects.SplusObject __caller__ ) : base ( __caller__ ) {}
            
        }
        
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// The ten value inputs take signal indices 0 to 9, the server id parameter 10 and the path
        /// segment 11. The name parameters start at 12 and run from 12 to 21 (12 plus i for i from
        /// 0 to 9).
        /// </summary>
        private const uint STATUSPOINTVALUE__AnalogSerialInput__ = 0;
        private const uint CWSSERVERID__Parameter__ = 10;
        private const uint CWSPATHSEGMENT__Parameter__ = 11;
        private const uint STATUSPOINTVALUENAME__Parameter__ = 12;
        private Crestron.Logos.SplusObjects.InOutArray<Crestron.Logos.SplusObjects.StringInput> STATUSPOINTVALUE;
        private Crestron.Logos.SplusObjects.UShortParameter CWSSERVERID;
        private Crestron.Logos.SplusObjects.StringParameter CWSPATHSEGMENT;
        private Crestron.Logos.SplusObjects.InOutArray<Crestron.Logos.SplusObjects.StringParameter> STATUSPOINTVALUENAME;
        private TallaVio.Components.SerialStatusComponent COMPONENT;
        /// <summary>
        /// Startup gate: it stays 0 from the start of FunctionMain until Configure has returned.
        /// </summary>
        private ushort ISREADY = 0;
        
        /// <summary>
        /// Serves all ten value inputs. The changed slot is found from the event, so a change on
        /// the third input gives I = 3 and its value is sent under STATUSPOINTVALUENAME[3].
        /// </summary>
        object STATUSPOINTVALUE_OnChange_0(Object __EventInfo__)
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                Crestron.Logos.SplusObjects.SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                ushort I = 0;
                
                
                __context__.SourceCodeLine = 102;
                if ( Functions.TestForTrue  ( ( ISREADY)  ) ) 
                    { 
                    __context__.SourceCodeLine = 104;
                    // Array slots are 1-based, matching how they are filled in
                    // LogosSplusInitialize.
                    I = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
                    __context__.SourceCodeLine = 106;
                    // Skips slots whose input is not wired or whose name parameter is empty. This
                    // is the same test FunctionMain uses when it registers names, so only names
                    // registered at startup are updated here.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( IsSignalDefined( STATUSPOINTVALUE[ I ] )  ) 
                        && Functions.TestForTrue ( Functions.Length( STATUSPOINTVALUENAME[ I ] )  ) )) ) ) 
                        { 
                        __context__.SourceCodeLine = 108;
                        COMPONENT . SetPointValue ( STATUSPOINTVALUENAME[ I ].ToString() , STATUSPOINTVALUE[ I ].ToString() ) ; 
                        } 
                    
                    } 
                
                
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            // Returns the module itself as the handler result.
            return this;
            
        }
        
    /// <summary>
    /// Runs the startup sequence that registers points, configures the component and opens the gate
    /// for change events.
    /// </summary>
    public override object FunctionMain (  object __obj__ ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            ushort I = 0;
            
            
            __context__.SourceCodeLine = 121;
            // Closes the gate before the blocking wait, so changes that arrive during startup are
            // ignored.
            ISREADY = 0 ; 
            __context__.SourceCodeLine = 122;
            // Blocks until module initialization is complete, so the parameters and input states
            // read below are settled.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 124;
            ushort __FN_FORSTART_VAL__1 = 1 ;
            ushort __FN_FOREND_VAL__1 = 10; 
            int __FN_FORSTEP_VAL__1 = 1; 
            for ( I  = __FN_FORSTART_VAL__1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= __FN_FORSTART_VAL__1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= __FN_FORSTART_VAL__1) && (I  >= __FN_FOREND_VAL__1) ) ; I  += (ushort)__FN_FORSTEP_VAL__1) 
                { 
                __context__.SourceCodeLine = 126;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( IsSignalDefined( STATUSPOINTVALUE[ I ] )  ) 
                    && Functions.TestForTrue ( Functions.Length( STATUSPOINTVALUENAME[ I ] )  ) )) ) ) 
                    { 
                    __context__.SourceCodeLine = 128;
                    // Each point name is added before its first value is set. The initial value is
                    // pushed here because changes that arrived before ISREADY was set were
                    // dropped.
                    COMPONENT . AddPointName ( STATUSPOINTVALUENAME[ I ].ToString() ) ; 
                    __context__.SourceCodeLine = 129;
                    COMPONENT . SetPointValue ( STATUSPOINTVALUENAME[ I ].ToString() , STATUSPOINTVALUE[ I ].ToString() ) ; 
                    } 
                
                __context__.SourceCodeLine = 124;
                } 
            
            __context__.SourceCodeLine = 133;
            // Runs after all points are added, passing the numeric server id and the path segment
            // text.
            COMPONENT . Configure ( CWSSERVERID.Value, CWSPATHSEGMENT .ToString()) ; 
            __context__.SourceCodeLine = 135;
            // Set last. If anything above throws, the catch handler runs, ISREADY stays 0 and
            // later input changes are ignored.
            ISREADY = 1 ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally
        { ObjectFinallyHandler();} 
        return __obj__;
        }
        
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        
        // Both arrays are sized 10 and indexed from 1 to 10, so loop index i fills slot i+1.
        STATUSPOINTVALUE = new Crestron.Logos.SplusObjects.InOutArray<Crestron.Logos.SplusObjects.StringInput>( 10, this );
        for( uint i = 0; i < 10; i++ )
        {
            STATUSPOINTVALUE[i+1] = new Crestron.Logos.SplusObjects.StringInput( STATUSPOINTVALUE__AnalogSerialInput__ + i, STATUSPOINTVALUE__AnalogSerialInput__, 255, this );
            // Each input is registered in the framework's string input list under its signal
            // index, 0 plus i.
            m_StringInputList.Add( STATUSPOINTVALUE__AnalogSerialInput__ + i, STATUSPOINTVALUE[i+1] );
        }
        
        CWSSERVERID = new Crestron.Logos.SplusObjects.UShortParameter( CWSSERVERID__Parameter__, this );
        m_ParameterList.Add( CWSSERVERID__Parameter__, CWSSERVERID );
        
        CWSPATHSEGMENT = new Crestron.Logos.SplusObjects.StringParameter( CWSPATHSEGMENT__Parameter__, this );
        m_ParameterList.Add( CWSPATHSEGMENT__Parameter__, CWSPATHSEGMENT );
        
        STATUSPOINTVALUENAME = new Crestron.Logos.SplusObjects.InOutArray<Crestron.Logos.SplusObjects.StringParameter>( 10, this );
        for( uint i = 0; i < 10; i++ )
        {
            // Each name parameter gets signal index 12 plus i and is registered in the parameter
            // list under that index.
            STATUSPOINTVALUENAME[i+1] = new Crestron.Logos.SplusObjects.StringParameter( STATUSPOINTVALUENAME__Parameter__ + i, STATUSPOINTVALUENAME__Parameter__, this );
            m_ParameterList.Add( STATUSPOINTVALUENAME__Parameter__ + i, STATUSPOINTVALUENAME[i+1] );
        }
        
        
        // Attaches one shared handler to every input. The handler tells slots apart with
        // GetLastModifiedArrayIndex rather than by separate delegates.
        for( uint i = 0; i < 10; i++ )
            STATUSPOINTVALUE[i+1].OnSerialChange.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( STATUSPOINTVALUE_OnChange_0, true ) );
            
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        // Hands the empty NVRAM structure to the base class.
        NVRAM = _SplusNVRAM;
        
    }
    
    public override void LogosSimplSharpInitialize()
    {
        // Runs separately from LogosSplusInitialize. The component created here is used by
        // FunctionMain and by the change handler.
        COMPONENT = new TallaVio.Components.SerialStatusComponent();
        
    }
    
    
    /// <summary>
    /// Passes the instance name, reference id and string encoding straight to the base SplusObject.
    /// </summary>
    public UserModuleClass_ZENLETIX_CRESTFUL_SERIAL_STATUS ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    /// <summary>
    /// Returns 1 for a null reference and 0 for anything else, an integer-style boolean.
    /// </summary>
    public int IsNull( object obj )
    {
        
        if ( obj != null)
        {
            return 0;
        }
        else
        {
            return 1;
        }
        
    }
    
    
    }
}
