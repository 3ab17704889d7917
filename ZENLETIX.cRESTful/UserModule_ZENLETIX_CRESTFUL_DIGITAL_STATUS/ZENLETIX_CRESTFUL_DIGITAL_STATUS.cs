/*
 * Passes the on/off state of up to ten digital inputs to a status component that holds named
 * points. LogosSplusInitialize creates the inputs and parameters and attaches the handlers, and
 * LogosSimplSharpInitialize creates the component. FunctionMain first waits for initialization to
 * finish. It then registers and seeds every input that is wired and has a non-empty name,
 * configures the component with the server id and path segment, and raises the ready flag. After
 * that, each push or release on such an input sends its value under its name.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_ZENLETIX_CRESTFUL_DIGITAL_STATUS
{
    public class UserModuleClass_ZENLETIX_CRESTFUL_DIGITAL_STATUS : Crestron.Logos.SplusObjects.SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        public UserModuleClass_ZENLETIX_CRESTFUL_DIGITAL_STATUS(string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType) : base(InstanceName, ReferenceID, nEncodingType)
        {
        }
        
        /// <summary>
        /// Gives the null test as an integer, 1 for null and 0 otherwise, rather than a bool.
        /// </summary>
        public int IsNull (object obj)
        {
        return (obj == null) ? 1 : 0;
        }
        
        
        /// <summary>
        /// These are the base join numbers. The ten status inputs take inputs 0 to 9, the server id
        /// is parameter 10, the path segment is parameter 11, and the ten names take parameters 12
        /// to 21.
        /// </summary>
        private const uint STATUSPOINTVALUE__DigitalInput__ = 0;
        private const uint CWSSERVERID__Parameter__ = 10;
        private const uint CWSPATHSEGMENT__Parameter__ = 11;
        private const uint STATUSPOINTVALUENAME__Parameter__ = 12;
        private InOutArray<DigitalInput> STATUSPOINTVALUE;
        private UShortParameter CWSSERVERID;
        private StringParameter CWSPATHSEGMENT;
        private InOutArray<StringParameter> STATUSPOINTVALUENAME;
        /// <summary>
        /// Created in LogosSimplSharpInitialize. It receives point names during startup and values
        /// afterwards.
        /// </summary>
        private TallaVio.Components.DigitalStatusComponent COMPONENT;
        /// <summary>
        /// Stays 0 until FunctionMain has configured the component. Both handlers drop events while
        /// it is 0, so a change made during startup reaches the component only through the seeding
        /// loop in FunctionMain.
        /// </summary>
        private ushort ISREADY = 0;
        private SplusNVRAM _SplusNVRAM;
        /// <summary>
        /// All ten inputs share this rising-edge handler, so GetLastModifiedArrayIndex supplies the
        /// 1-based slot of the input that fired. The value sent is read from the input itself, not
        /// fixed at true.
        /// </summary>
        object STATUSPOINTVALUE_OnPush_0(Object __EventInfo__)
        {
            SignalEventArgs __Args__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__Args__);
                ushort @__SPLS_TMPVAR__SIGIND__0__ = 0;
                
                
                __context__.SourceCodeLine = 101;
                if ( Functions.TestForTrue  ( ( ISREADY)  ) ) 
                    {
                    __context__.SourceCodeLine = 103;
                    @__SPLS_TMPVAR__SIGIND__0__ = (ushort) ( Functions.GetLastModifiedArrayIndex( __Args__ ) ) ; 
                    __context__.SourceCodeLine = 105;
                    // Uses the same filter as the startup loop: the input must be wired and its
                    // name non-empty. Values therefore go only to names that FunctionMain
                    // registered with AddPointName.
                    if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( ( IsSignalDefined( STATUSPOINTVALUE[ @__SPLS_TMPVAR__SIGIND__0__ ] ))  ) &&Functions.TestForTrue ( ( Functions.Length( STATUSPOINTVALUENAME[ @__SPLS_TMPVAR__SIGIND__0__ ] ))  ) ) )  ) ) 
                        {
                        __context__.SourceCodeLine = 107;
                        COMPONENT.SetPointValue( STATUSPOINTVALUENAME[ @__SPLS_TMPVAR__SIGIND__0__ ].ToString(), STATUSPOINTVALUE[ @__SPLS_TMPVAR__SIGIND__0__ ].Value) ; 
                        }
                    
                    }
                
                
            }
            catch (Exception __e__)
            {
                ObjectCatchHandler(__e__);
            }
            finally
            {
                ObjectFinallyHandler( __Args__ );
            }
            return this;
            
        }
        
    /// <summary>
    /// Handles falling edges exactly as the push handler handles rising ones. With both in place,
    /// the component is sent the new value after every change, not only on pushes.
    /// </summary>
    object STATUSPOINTVALUE_OnRelease_1(Object __EventInfo__)
    {
        SignalEventArgs __Args__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__Args__);
            ushort @__SPLS_TMPVAR__SIGIND__0__ = 0;
            
            
            __context__.SourceCodeLine = 115;
            if ( Functions.TestForTrue  ( ( ISREADY)  ) ) 
                {
                __context__.SourceCodeLine = 117;
                @__SPLS_TMPVAR__SIGIND__0__ = (ushort) ( Functions.GetLastModifiedArrayIndex( __Args__ ) ) ; 
                __context__.SourceCodeLine = 119;
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( ( IsSignalDefined( STATUSPOINTVALUE[ @__SPLS_TMPVAR__SIGIND__0__ ] ))  ) &&Functions.TestForTrue ( ( Functions.Length( STATUSPOINTVALUENAME[ @__SPLS_TMPVAR__SIGIND__0__ ] ))  ) ) )  ) ) 
                    {
                    __context__.SourceCodeLine = 121;
                    COMPONENT.SetPointValue( STATUSPOINTVALUENAME[ @__SPLS_TMPVAR__SIGIND__0__ ].ToString(), STATUSPOINTVALUE[ @__SPLS_TMPVAR__SIGIND__0__ ].Value) ; 
                    }
                
                }
            
            
        }
        catch (Exception __e__)
        {
            ObjectCatchHandler(__e__);
        }
        finally
        {
            ObjectFinallyHandler( __Args__ );
        }
        return this;
        
    }
    
public override object FunctionMain (  object __obj__ ) 
    { 
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            ushort ICOUNTER = 0;
            
            
            __context__.SourceCodeLine = 133;
            // Cleared before anything else, so handler events that arrive while startup is still
            // running are ignored.
            ISREADY = 0 ; 
            __context__.SourceCodeLine = 134;
            // Lets the parameters and input states settle before the loop reads them.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 136;
            ushort __FN_FORSTART_VAL__1 = 1 ;
            ushort __FN_FOREND_VAL__1 = 10;
            int __FN_FORSTEP_VAL__1 = 1;
            // Counts from 1 to 10 inclusive with a fixed step of 1, matching the 1-based slots of
            // both arrays.
            for ( ICOUNTER  = __FN_FORSTART_VAL__1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (ICOUNTER  >= __FN_FORSTART_VAL__1) && (ICOUNTER  <= __FN_FOREND_VAL__1) ) : ( (ICOUNTER  <= __FN_FORSTART_VAL__1) && (ICOUNTER  >= __FN_FOREND_VAL__1) ) ; ICOUNTER  += (ushort)__FN_FORSTEP_VAL__1) 
                {
                __context__.SourceCodeLine = 138;
                // A slot is skipped if its input is unwired or its name parameter is empty. For
                // example, if only slots 2 and 5 qualify, just those two names are registered.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( Functions.TestForTrue ( ( IsSignalDefined( STATUSPOINTVALUE[ ICOUNTER ] ))  ) &&Functions.TestForTrue ( ( Functions.Length( STATUSPOINTVALUENAME[ ICOUNTER ] ))  ) ) )  ) ) 
                    {
                    __context__.SourceCodeLine = 140;
                    // Each name is added before its first value is set, which seeds the component
                    // with the state the input already has.
                    COMPONENT.AddPointName( STATUSPOINTVALUENAME[ ICOUNTER ].ToString()) ; 
                    __context__.SourceCodeLine = 141;
                    COMPONENT.SetPointValue( STATUSPOINTVALUENAME[ ICOUNTER ].ToString(), STATUSPOINTVALUE[ ICOUNTER ].Value) ; 
                    }
                
                __context__.SourceCodeLine = 136;
                }
            
            __context__.SourceCodeLine = 145;
            // Runs only after every qualifying name has been registered and seeded. ISREADY is
            // raised after it, so the handlers never send values before Configure has run.
            COMPONENT.Configure( CWSSERVERID.Value, CWSPATHSEGMENT .ToString()) ; 
            __context__.SourceCodeLine = 146;
            ISREADY = 1 ; 
            
            
        }
        catch (Exception __e__)
        {
            ObjectCatchHandler(__e__);
        }
        finally
        {
            ObjectFinallyHandler();
        }
        return __obj__;
    }

/// <summary>
/// Holds no fields. The base class is given this empty structure as its NVRAM object.
/// </summary>
[SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : SplusStructureBase
{
    public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
}

/// <summary>
/// Wraps the platform event so that Reset, Set and Wait return 1 or 0 instead of a bool. The mutex
/// wrapper below does the same for WaitForMutex.
/// </summary>
public class __CEvent__ : CEvent
{
    public __CEvent__() {}
    public void Close() { base.Close(); }
    public int Reset() { return base.Reset() ? 1 : 0; }
    public int Set() { return base.Set() ? 1 : 0; }
    public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
}
public class __CMutex__ : CMutex
{
    public __CMutex__() {}
    public void Close() { base.Close(); }
    public void ReleaseMutex() { base.ReleaseMutex(); }
    public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
}
     /// <summary>
     /// Slot i+1 of each array maps to join base plus i. For example, i=3 puts input 3 in
     /// STATUSPOINTVALUE[4] and parameter 15 in STATUSPOINTVALUENAME[4], so a slot's value and its
     /// name line up.
     /// </summary>
     public override void LogosSplusInitialize()
     {
         _SplusNVRAM = new SplusNVRAM( this );
         
         STATUSPOINTVALUE  = new InOutArray<DigitalInput>( 10, this );
         for( uint i = 0; i < 10; i++ )
         {
             STATUSPOINTVALUE[i+1] = new DigitalInput( STATUSPOINTVALUE__DigitalInput__ + i, STATUSPOINTVALUE__DigitalInput__, this );
             // Each input is also added to the base class input list under its join number.
             m_DigitalInputList.Add( STATUSPOINTVALUE__DigitalInput__ + i , STATUSPOINTVALUE[i+1] );
         }
         
         CWSSERVERID = new UShortParameter( CWSSERVERID__Parameter__, this );
         m_ParameterList.Add( CWSSERVERID__Parameter__, CWSSERVERID );
         
         CWSPATHSEGMENT = new StringParameter( CWSPATHSEGMENT__Parameter__, this );
         m_ParameterList.Add( CWSPATHSEGMENT__Parameter__, CWSPATHSEGMENT );
         
         STATUSPOINTVALUENAME  = new InOutArray<StringParameter>( 10, this );
         for( uint i = 0; i < 10; i++ )
         {
             STATUSPOINTVALUENAME[i+1] = new StringParameter( STATUSPOINTVALUENAME__Parameter__ + i, STATUSPOINTVALUENAME__Parameter__, this );
             m_ParameterList.Add( STATUSPOINTVALUENAME__Parameter__ + i, STATUSPOINTVALUENAME[i+1] );
         }
         
         
         // Every input gets the same push handler, and the loop below gives each one the same
         // release handler.
         for( uint i = 0; i < 10; i++ )
             STATUSPOINTVALUE[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( STATUSPOINTVALUE_OnPush_0, true ) );
             
         for( uint i = 0; i < 10; i++ )
             STATUSPOINTVALUE[i+1].OnDigitalRelease.Add( new InputChangeHandlerWrapper( STATUSPOINTVALUE_OnRelease_1, true ) );
             
         _SplusNVRAM.PopulateCustomAttributeList( true );
         
         // Hands the empty structure to the base class as its NVRAM.
         NVRAM = _SplusNVRAM;
         
     }
     /// <summary>
     /// Creates the component that FunctionMain and both handlers use.
     /// </summary>
     public override void LogosSimplSharpInitialize()
     {
         COMPONENT = new TallaVio.Components.DigitalStatusComponent();
     }
     
}
}
