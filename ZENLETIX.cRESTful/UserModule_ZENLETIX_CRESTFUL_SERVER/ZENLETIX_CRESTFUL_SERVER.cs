/*
 * Connects control-system signals to a CwsServer object. LogosSimplSharpInitialize creates the
 * server. LogosSplusInitialize creates the two digital inputs, the registration and count outputs
 * and the two parameters, and attaches the ENABLE handlers. FunctionMain waits for initialization,
 * subscribes to the server's debug, registration and module-count events, and then configures the
 * server from the parameters. From then on, ENABLE edges switch the server on and off, and server
 * events flow back out through IS_REGISTERED, MODULECOUNT and the trace output.
 */
using System;
using Amib.Threading;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using TallaVio;

namespace UserModule_ZENLETIX_CRESTFUL_SERVER
{
    public class UserModuleClass_ZENLETIX_CRESTFUL_SERVER : SplusObject
    {
        /// <summary>
        /// Static, so one lock is shared by every instance of this module in the program; it
        /// serializes the event subscriptions made in FunctionMain.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// These indexes are the keys each signal is registered under in LogosSplusInitialize.
        /// Inputs, outputs and parameters each have their own list, so ENABLE, IS_REGISTERED and
        /// MODULECOUNT can all use index 0 without clashing.
        /// </summary>
        const uint ENABLE__DigitalInput__ = 0;
        const uint DEBUG__DigitalInput__ = 1;
        const uint IS_REGISTERED__DigitalOutput__ = 0;
        const uint MODULECOUNT__AnalogSerialOutput__ = 0;
        const uint CWSSERVERID__Parameter__ = 10;
        const uint CWSROOTPATHSEGMENT__Parameter__ = 11;
        Crestron.Logos.SplusObjects.DigitalInput ENABLE;
        Crestron.Logos.SplusObjects.DigitalInput DEBUG;
        Crestron.Logos.SplusObjects.DigitalOutput IS_REGISTERED;
        Crestron.Logos.SplusObjects.AnalogOutput MODULECOUNT;
        Crestron.Logos.SplusObjects.UShortParameter CWSSERVERID;
        Crestron.Logos.SplusObjects.StringParameter CWSROOTPATHSEGMENT;
        /// <summary>
        /// Stays null until LogosSimplSharpInitialize runs; the ENABLE handlers and FunctionMain
        /// both dereference it.
        /// </summary>
        TallaVio.Server.CwsServer SERVER;
        UserModuleClass_ZENLETIX_CRESTFUL_SERVER.SplusNVRAM _SplusNVRAM = null;
        
        
        
        /// <summary>
        /// Server debug messages reach the trace output only while the DEBUG input is high; while
        /// it is low they are dropped.
        /// </summary>
        public void ONDEBUG(object __sender__, TallaVio.EventArguments.StringEventArgs ARGS)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 98;
                
                if ( Functions.TestForTrue  ( ( DEBUG  .Value)  ) ) 
                    { 
                    __context__.SourceCodeLine = 99;
                    // Passing the text as an argument to a "{0}" format, rather than as the format
                    // itself, keeps braces inside the message from being read as placeholders.
                    Trace( "{0}" ,  ARGS .Value ) ; 
                    } 
                
                
            }
            finally
            {
                
                
                
                ObjectFinallyHandler( );
                
            }
            
            
        }
        
    /// <summary>
    /// Mirrors the server's registration state onto IS_REGISTERED by writing the event value as it
    /// arrives.
    /// </summary>
    public void ONREGISTRATIONCHANGE ( object __sender__, TallaVio.EventArguments.UInt16EventArgs ARGS )
    {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 104;
            IS_REGISTERED  .Value = ARGS .Value ; 
            
            
        }
        finally
        {
            
            
            
            ObjectFinallyHandler( );
            
        }
        
    
    }
    
    /// <summary>
    /// Copies the server's reported count straight to the analog output, so the output always shows
    /// the last value the server raised.
    /// </summary>
    public void ONMODULECOUNTCHANGE ( object __sender__, TallaVio.EventArguments.UInt16EventArgs ARGS )
    {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 109;
            MODULECOUNT  .Value = ARGS .Value ; 
            
            
        }
        finally
        {
            
            
            
            ObjectFinallyHandler( );
            
        }
        
    
    }
    
/// <summary>
/// A rising edge on ENABLE turns the server on. Any exception is handed to ObjectCatchHandler, so
/// it does not escape the signal handler.
/// </summary>
object ENABLE_OnPush_0 ( Object __EventInfo__ )
{
    
    
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    try
    {
        
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
        __context__.SourceCodeLine = 118;
        
        SERVER.Enable( 1 ) ;
        
        
    }
    catch ( System.Exception __splusExceptionInstance__ )
    {
        ObjectCatchHandler(__splusExceptionInstance__);
        
    }
    finally
    {
        
        ObjectFinallyHandler( __SignalEventArgs__ );
        
    }
    return this;
    
}

/// <summary>
/// The falling edge on ENABLE undoes the push handler by calling Enable with 0.
/// </summary>
object ENABLE_OnRelease_1 ( Object __EventInfo__ )
{
    
    
    SignalEventArgs __SignalEventArgs__ = (SignalEventArgs)__EventInfo__;
    try
    {
        
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArgs__);
        __context__.SourceCodeLine = 122;
        
        SERVER.Enable( 0 ) ;
        
        
    }
    catch ( System.Exception __splusExceptionInstance__ )
    {
        ObjectCatchHandler(__splusExceptionInstance__);
        
    }
    finally
    {
        
        ObjectFinallyHandler( __SignalEventArgs__ );
        
    }
    return this;
    
}

    public override object FunctionMain (  object __obj__ ) 
        { 
        try
            {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            __context__.SourceCodeLine = 132;
            
            // Blocks until signals and parameters are set up, so that CWSSERVERID and
            // CWSROOTPATHSEGMENT hold their values before Configure reads them.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 134;
                // The handlers are attached before Configure runs, so any event raised while the
                // server configures already reaches a handler. Each subscription is wrapped in the
                // shared static lock.
                try { g_criticalSection .Enter();
                SERVER.OnDebug += (__sender__, ARGS) => ONDEBUG(__sender__, ARGS); 
                }
                finally{ g_criticalSection.Leave();}  ; 
            __context__.SourceCodeLine = 135;
                try { g_criticalSection .Enter();
                SERVER.OnRegistrationChange += (__sender__, ARGS) => ONREGISTRATIONCHANGE(__sender__, ARGS); 
                }
                finally{ g_criticalSection.Leave();}  ; 
            __context__.SourceCodeLine = 136;
                try { g_criticalSection .Enter();
                SERVER.OnModuleCountChange += (__sender__, ARGS) => ONMODULECOUNTCHANGE(__sender__, ARGS); 
                }
                finally{ g_criticalSection.Leave();}  ; 
            __context__.SourceCodeLine = 138;
            
            // The root path segment is passed as a string and the server ID as its unsigned value.
            // ENABLE can call Enable before this runs, because the input handlers are attached
            // earlier in LogosSplusInitialize.
            SERVER.Configure( CWSSERVERID  .Value, CWSROOTPATHSEGMENT .ToString()) ; 
            
            
            }
            
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            return __obj__;
            
        }
        
    /// <summary>
    /// Each signal is created and then added to the base-class list that matches its kind, under
    /// its index constant; a signal missing from its list is not reachable through that list.
    /// </summary>
    public override void LogosSplusInitialize()
    {
        SocketInfo __socketinfo__ = new SocketInfo( 1, this );
        InitialParametersClass.ResolveHostName = __socketinfo__.ResolveHostName;
        _SplusNVRAM = new SplusNVRAM( this );
        
        ENABLE = new Crestron.Logos.SplusObjects.DigitalInput( ENABLE__DigitalInput__, this );
        m_DigitalInputList.Add( ENABLE__DigitalInput__, ENABLE );
        
        DEBUG = new Crestron.Logos.SplusObjects.DigitalInput( DEBUG__DigitalInput__, this );
        m_DigitalInputList.Add( DEBUG__DigitalInput__, DEBUG );
        
        IS_REGISTERED = new Crestron.Logos.SplusObjects.DigitalOutput( IS_REGISTERED__DigitalOutput__, this );
        m_DigitalOutputList.Add( IS_REGISTERED__DigitalOutput__, IS_REGISTERED );
        
        MODULECOUNT = new Crestron.Logos.SplusObjects.AnalogOutput( MODULECOUNT__AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( MODULECOUNT__AnalogSerialOutput__, MODULECOUNT );
        
        CWSSERVERID = new Crestron.Logos.SplusObjects.UShortParameter( CWSSERVERID__Parameter__, this );
        m_ParameterList.Add( CWSSERVERID__Parameter__, CWSSERVERID );
        
        CWSROOTPATHSEGMENT = new Crestron.Logos.SplusObjects.StringParameter( CWSROOTPATHSEGMENT__Parameter__, this );
        m_ParameterList.Add( CWSROOTPATHSEGMENT__Parameter__, CWSROOTPATHSEGMENT );
        
        
        // Only ENABLE has change handlers. DEBUG is polled inside ONDEBUG instead of reacting to
        // its own edges.
        ENABLE.OnDigitalPush.Add( new InputChangeHandlerWrapper( ENABLE_OnPush_0, false ) );
        ENABLE.OnDigitalRelease.Add( new InputChangeHandlerWrapper( ENABLE_OnRelease_1, false ) );
        
        // The NVRAM structure declares no fields, so there is no non-volatile data to fill here.
        _SplusNVRAM.PopulateCustomAttributeList( true );
        NVRAM = _SplusNVRAM;
        
    }
    
    public override void LogosSimplSharpInitialize()
    {
        // Each module instance builds its own server object, while the lock used around its event
        // subscriptions stays shared across instances.
        SERVER = new TallaVio.Server.CwsServer();
        
        
    }
    
    public UserModuleClass_ZENLETIX_CRESTFUL_SERVER ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    
    /// <summary>
    /// Returns 1 when obj is null and 0 otherwise, giving an integer result instead of a bool.
    /// </summary>
    public int IsNull ( object obj )
    {
        if ( ! Functions.TestForTrue (  (Functions.BoolToInt (  (obj == null) ))  ) )
            { 
            return 0;
            } 
        
        else 
            { 
            return 1;
            } 
        }
        
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
            
            
            
            
            
        };
        
        /// <summary>
        /// Turns the bool results of the event's Reset, Set and Wait into 1 or 0. Wait returns 0
        /// when the timeout passes without the event being set.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        /// <summary>
        /// Like the event wrapper, this reports whether WaitForMutex succeeded as 1 or 0.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
        
        
}
}
