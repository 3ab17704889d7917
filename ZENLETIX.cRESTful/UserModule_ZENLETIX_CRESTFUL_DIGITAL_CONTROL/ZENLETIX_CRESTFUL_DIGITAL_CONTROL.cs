/*
 * Links a digital control component to ten pulsed outputs. LogosSplusInitialize registers the
 * outputs and parameters, and LogosSimplSharpInitialize creates the component. FunctionMain then
 * waits for initialization, attaches ONCONTROLREQUEST, registers the point name if one is set, and
 * configures the component with the server ID and path segment. When the component raises a
 * control request whose point name equals CONTROLPOINTNAME, the handler pulses every connected
 * output whose value parameter equals the request value.
 */
using System;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;
using Crestron.SimplSharp;

namespace UserModule_ZENLETIX_CRESTFUL_DIGITAL_CONTROL
{
    public class UserModuleClass_ZENLETIX_CRESTFUL_DIGITAL_CONTROL : SplusObject
    {
        /// <summary>
        /// Static, so one lock is shared by all instances of this class; here it guards only the
        /// event subscription in FunctionMain.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// Join indices: the ten triggers take outputs 0 to 9, and the ten values take parameters
        /// 13 to 22 (slot 10 is 13 + 9 = 22).
        /// </summary>
        const uint CONTROLPOINTTRIGGER__DigitalOutput__ = 0;
        const uint CWSSERVERID__Parameter__ = 10;
        const uint CWSPATHSEGMENT__Parameter__ = 11;
        const uint CONTROLPOINTNAME__Parameter__ = 12;
        const uint CONTROLPOINTVALUE__Parameter__ = 13;
        
        /// <summary>
        /// Declares no members, so the module keeps no fields in this structure.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ){}			
        }
        
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Both arrays are indexed 1 to 10, matching the loop in ONCONTROLREQUEST.
        /// </summary>
        InOutArray<DigitalOutput> CONTROLPOINTTRIGGER;
        UShortParameter CWSSERVERID;
        StringParameter CWSPATHSEGMENT;
        StringParameter CONTROLPOINTNAME;
        InOutArray<StringParameter> CONTROLPOINTVALUE;
        TallaVio.Components.DigitalControlComponent COMPONENT;
        public void ONCONTROLREQUEST ( object __sender__, TallaVio.EventArguments.StringEventArgs ARGS )
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                ushort I = 0;
                
                
                __context__.SourceCodeLine = 96;
                // Requests for any other point name are ignored.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( CONTROLPOINTNAME  ==  ARGS .ControlPointName ))  ) ) 
                    { 
                    __context__.SourceCodeLine = 98;
                    ushort __FN_FOREND_VAL__1 = 10; 
                    int __FN_FORSTEP_VAL__1 = 1; 
                    // The step is positive, so the condition reduces to 1 <= I <= 10 and the loop
                    // visits each slot once.
                    for ( I  = 1 ;
                    (__FN_FORSTEP_VAL__1 > 0)  ? ( (I  >= __FN_FORSTEP_VAL__1) && (I  <= __FN_FOREND_VAL__1) ) : ( (I  <= __FN_FORSTEP_VAL__1) && (I  >= __FN_FOREND_VAL__1) ) ; 
                    I  += (ushort)__FN_FORSTEP_VAL__1) 
                        { 
                        __context__.SourceCodeLine = 100;
                        // Slots with no connected output or an empty value are skipped, so a
                        // request with an empty value never pulses anything.
                        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (Functions.TestForTrue( IsSignalDefined( CONTROLPOINTTRIGGER[ I ] )) && Functions.TestForTrue( Functions.Length( CONTROLPOINTVALUE[ I ] ) )))  ) ) 
                            { 
                            __context__.SourceCodeLine = 102;
                            // The loop does not stop at the first match, so if several slots hold
                            // the same value, all of them pulse.
                            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( CONTROLPOINTVALUE[ I ]  ==  ARGS .Value ))  ) ) 
                                { 
                                __context__.SourceCodeLine = 104;
                                // The pulse time is in hundredths of a second, so 5 gives a 50 ms
                                // pulse.
                                Functions.Pulse ( 5, CONTROLPOINTTRIGGER[ I ] ) ; 
                                } 
                            
                            } 
                        
                        __context__.SourceCodeLine = 98;
                        } 
                    
                    } 
                
                
            }
            
            finally { ObjectFinallyHandler(); };
            
        }
        
    public override object FunctionMain (  object __obj__ ) 
        { 
        try {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        
        __context__.SourceCodeLine = 123;
        // Parameter values are read after this call.
        WaitForInitializationComplete ( ) ; 
        __context__.SourceCodeLine = 125;
        try{
            // The lock is released in the finally block, even if the subscription throws.
            g_criticalSection.Enter();
            COMPONENT . OnControlRequest  += new TallaVio.EventArguments.StringEventHandler(ONCONTROLREQUEST); 
        }
        finally {
            g_criticalSection.Leave();
        };;
        __context__.SourceCodeLine = 127;
        // An empty name is not registered, but Configure still runs.
        if ( Functions.TestForTrue  ( ( Functions.Length( CONTROLPOINTNAME ))  ) ) 
            { 
            __context__.SourceCodeLine = 128;
            COMPONENT .AddPointName( CONTROLPOINTNAME .ToString()) ; 
            } 
        
        __context__.SourceCodeLine = 130;
        // Runs after the handler is attached and the name is added.
        COMPONENT .Configure( CWSSERVERID  .Value, CWSPATHSEGMENT .ToString()) ; 
        
        
        }
        catch(System.Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
        }
        
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        
        // Slot i+1 is bound to output join i, so slot 1 uses join 0 and slot 10 uses join 9.
        CONTROLPOINTTRIGGER = new InOutArray<DigitalOutput>( 10, this );
        for( uint i = 0; i < 10; i++ )
        {
            CONTROLPOINTTRIGGER[i+1] = new DigitalOutput( CONTROLPOINTTRIGGER__DigitalOutput__ + i, this );
            m_DigitalOutputList.Add( CONTROLPOINTTRIGGER__DigitalOutput__ + i, CONTROLPOINTTRIGGER[i+1] );
        }
        
        CWSSERVERID = new UShortParameter( CWSSERVERID__Parameter__, this );
        m_ParameterList.Add( CWSSERVERID__Parameter__, CWSSERVERID );
        
        CWSPATHSEGMENT = new StringParameter( CWSPATHSEGMENT__Parameter__, this );
        m_ParameterList.Add( CWSPATHSEGMENT__Parameter__, CWSPATHSEGMENT );
        
        CONTROLPOINTNAME = new StringParameter( CONTROLPOINTNAME__Parameter__, this );
        m_ParameterList.Add( CONTROLPOINTNAME__Parameter__, CONTROLPOINTNAME );
        
        CONTROLPOINTVALUE = new InOutArray<StringParameter>( 10, this );
        for( uint i = 0; i < 10; i++ )
        {
            // Each value gets its own join (13 + i) and also the array's base index 13.
            CONTROLPOINTVALUE[i+1] = new StringParameter( CONTROLPOINTVALUE__Parameter__ + i, CONTROLPOINTVALUE__Parameter__, this );
            m_ParameterList.Add( CONTROLPOINTVALUE__Parameter__ + i, CONTROLPOINTVALUE[i+1] );
        }
        
        
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
    }
    
    public override void LogosSimplSharpInitialize()
    {
        // FunctionMain dereferences COMPONENT, so it must be created here first.
        COMPONENT  = new TallaVio.Components.DigitalControlComponent();
        
    }
    
    public UserModuleClass_ZENLETIX_CRESTFUL_DIGITAL_CONTROL ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    
    /// <summary>
    /// Returns 1 for null and 0 otherwise, an integer flag rather than a bool.
    /// </summary>
    public int IsNull ( object obj )
    {
    	return (obj == null) ? 1 : 0;
    }
    
    /// <summary>
    /// These wrappers turn the base bool results into 1 or 0.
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
}
}
