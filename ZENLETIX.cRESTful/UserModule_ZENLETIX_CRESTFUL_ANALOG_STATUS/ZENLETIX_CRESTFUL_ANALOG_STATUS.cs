/*
 * Feeds up to ten analog inputs into a status component. At startup the code waits for
 * initialization, then checks each slot. A slot that has both a connected input and a non-empty
 * name parameter is registered under that name and given its current value. After that the
 * component is configured with the server id and path segment, and a ready flag is set. From then
 * on, a change on any input forwards the new value under its slot's name, subject to the same slot
 * checks.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_ZENLETIX_CRESTFUL_ANALOG_STATUS
{
    public class UserModuleClass_ZENLETIX_CRESTFUL_ANALOG_STATUS : Crestron.Logos.SplusObjects.SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        /// <summary>
        /// Signal and parameter numbering: analog inputs start at 0, the server id is parameter 10,
        /// the path segment is 11, and the ten names take 12 through 21.
        /// </summary>
        private const uint STATUSPOINTVALUE__AnalogSerialInput__ = 0;
        private const uint CWSSERVERID__Parameter__ = 10;
        private const uint CWSPATHSEGMENT__Parameter__ = 11;
        private const uint STATUSPOINTVALUENAME__Parameter__ = 12;
        InOutArray<AnalogInput> STATUSPOINTVALUE;
        UShortParameter CWSSERVERID;
        StringParameter CWSPATHSEGMENT;
        InOutArray<StringParameter> STATUSPOINTVALUENAME;
        TallaVio.Components.AnalogStatusComponent COMPONENT;
        /// <summary>
        /// Ready flag: stays 0 until FunctionMain has registered names and configured the
        /// component. Input changes arriving while it is 0 are dropped, not queued.
        /// </summary>
        ushort ISREADY = 0;
        SplusNVRAM _SplusNVRAM;
        /// <summary>
        /// One change handler serves all ten inputs. It works out which slot fired from the event
        /// rather than having a handler per input.
        /// </summary>
        object STATUSPOINTVALUE_OnChange_0(object __EventInfo__)
        
            { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                ushort I = 0;
                __context__.SourceCodeLine = 102;
                if ( Functions.TestForTrue  ( ( ISREADY)  ) ) 
                    { 
                    __context__.SourceCodeLine = 104;
                    // The index is 1-based, so a change on the third input gives I = 3.
                    I = (ushort) ( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ; 
                    __context__.SourceCodeLine = 106;
                    // This is the same test used at startup. A slot with no connected signal or an
                    // empty name is ignored, so values go only to names that were registered.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( IsSignalDefined( STATUSPOINTVALUE[ I ] )  ) && Functions.TestForTrue ( Functions.Length( STATUSPOINTVALUENAME[ I ] ) ) ) )  ) ) 
                        { 
                        __context__.SourceCodeLine = 108;
                        COMPONENT.SetPointValue( STATUSPOINTVALUENAME[ I ].ToString() , STATUSPOINTVALUE[ I ].UshortValue) ; 
                        } 
                    
                    } 
                
                
                }
                
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    public override object FunctionMain (  object __obj__ ) 
        { 
        ushort READIDX = 0;
        
        
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            __context__.SourceCodeLine = 121;
            // Cleared before waiting so the change handler stays inert for the whole startup
            // sequence.
            ISREADY = 0 ; 
            __context__.SourceCodeLine = 122;
            // Parameters and input values are read only after this returns, so the loop below sees
            // their configured contents.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 124;
            ushort __FN_FORSTART_VAL__1 = 1 ;
            ushort __FN_FOREND_VAL__1 = 10; 
            int __FN_FORSTEP_VAL__1 = 1; 
            // Visits slots 1 through 10 inclusive with step 1; only the ascending branch of the
            // condition applies here.
            for ( READIDX  = __FN_FORSTART_VAL__1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (READIDX  >= __FN_FORSTART_VAL__1) && (READIDX  <= __FN_FOREND_VAL__1) ) : ( (READIDX  <= __FN_FORSTART_VAL__1) && (READIDX  >= __FN_FOREND_VAL__1) ) ; READIDX  += (ushort)__FN_FORSTEP_VAL__1) 
                { 
                __context__.SourceCodeLine = 126;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( IsSignalDefined( STATUSPOINTVALUE[ READIDX ] )  ) && Functions.TestForTrue ( Functions.Length( STATUSPOINTVALUENAME[ READIDX ] ) ) ) )  ) ) 
                    { 
                    __context__.SourceCodeLine = 128;
                    // Each name is added before its first value is set, giving the component the
                    // name before any value arrives for it.
                    COMPONENT.AddPointName( STATUSPOINTVALUENAME[ READIDX ].ToString()) ; 
                    __context__.SourceCodeLine = 129;
                    COMPONENT.SetPointValue( STATUSPOINTVALUENAME[ READIDX ].ToString() , STATUSPOINTVALUE[ READIDX ].UshortValue) ; 
                    } 
                
                __context__.SourceCodeLine = 124;
                }
            
            __context__.SourceCodeLine = 133;
            // Runs after every qualifying name has been added, so configuration happens with the
            // full point list in place.
            COMPONENT.Configure( CWSSERVERID .Value, CWSPATHSEGMENT.ToString()) ; 
            __context__.SourceCodeLine = 134;
            // Set last, after Configure, so live updates begin only once the component is fully
            // prepared.
            ISREADY = 1 ; 
            
            
        }
        catch (Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
        }
        
    public override void LogosSimplSharpInitialize() {
        // The component is created here, before FunctionMain or any input change handler can use
        // it.
        COMPONENT  = new TallaVio.Components.AnalogStatusComponent();
        
        
    }
    
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        uint i = 0;
        
        // The arrays are filled at i+1, so array slot k maps to analog signal k-1. For example,
        // slot 1 is signal 0 and slot 10 is signal 9.
        STATUSPOINTVALUE = new InOutArray<AnalogInput>( 10, this );
        for( i = 0; i < 10; i++ )
        {
            STATUSPOINTVALUE[i+1] = new Crestron.Logos.SplusObjects.AnalogInput( STATUSPOINTVALUE__AnalogSerialInput__ + i, STATUSPOINTVALUE__AnalogSerialInput__, this );
            m_AnalogInputList.Add( STATUSPOINTVALUE__AnalogSerialInput__ + i, STATUSPOINTVALUE[i+1] );
        }
        
        CWSSERVERID = new Crestron.Logos.SplusObjects.UShortParameter( CWSSERVERID__Parameter__, this );
        m_ParameterList.Add( CWSSERVERID__Parameter__, CWSSERVERID );
        
        CWSPATHSEGMENT = new Crestron.Logos.SplusObjects.StringParameter( CWSPATHSEGMENT__Parameter__, this );
        m_ParameterList.Add( CWSPATHSEGMENT__Parameter__, CWSPATHSEGMENT );
        
        STATUSPOINTVALUENAME = new InOutArray<StringParameter>( 10, this );
        for( i = 0; i < 10; i++ )
        {
            // Name slot k gets parameter number 11+k, so slot 1 is parameter 12 and slot 10 is
            // parameter 21.
            STATUSPOINTVALUENAME[i+1] = new StringParameter( STATUSPOINTVALUENAME__Parameter__ + i, STATUSPOINTVALUENAME__Parameter__, this );
            m_ParameterList.Add( STATUSPOINTVALUENAME__Parameter__ + i, STATUSPOINTVALUENAME[i+1] );
        }
        
        // Every input gets a wrapper around the same method. The handler relies on the
        // last-modified index to tell the inputs apart.
        for( uint j = 0; j < 10; j++ )
            STATUSPOINTVALUE[j+1].OnAnalogChange.Add( new InputChangeHandlerWrapper( STATUSPOINTVALUE_OnChange_0, true ) );
        
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        // The NVRAM structure declares no members, so no values are kept in it.
        NVRAM = _SplusNVRAM;
        
    }
    
    public UserModuleClass_ZENLETIX_CRESTFUL_ANALOG_STATUS ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    /// <summary>
    /// Returns 1 for a null reference and 0 otherwise, giving an integer result instead of a bool.
    /// </summary>
    public int IsNull ( object obj ) 
        { 
        if ( (object)(obj) == null ) 
            return 1; 
        return 0; 
        
        }
    
    [SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
    {
    
        public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        
        
    }
    
    
    /// <summary>
    /// Thin wrapper over CEvent that turns each bool result into 1 or 0.
    /// </summary>
    public class __CEvent__ : CEvent
    {
        public __CEvent__() : base() {}
        public void Close() { base.Close(); }
        public int Reset() { if (base.Reset()) return 1; return 0; }
        public int Set() { if (base.Set()) return 1; return 0; }
        public int Wait( int timeOutInMs ) { if (base.Wait( timeOutInMs )) return 1; return 0; }
    }
    /// <summary>
    /// Mutex wrapper in the same style, returning 1 when the wait succeeds and 0 otherwise.
    /// </summary>
    public class __CMutex__ : CMutex
    {
        public __CMutex__() : base() {}
        public void Close() { base.Close(); }
        public void ReleaseMutex() { base.ReleaseMutex(); }
        public int WaitForMutex() { if (base.WaitForMutex()) return 1; return 0; }
     } 
     
     
}
}
