/*
 * Links a string control component to up to ten serial outputs. LogosSimplSharpInitialize creates
 * the component and LogosSplusInitialize builds the ten output slots and ten name parameters, both
 * indexed from 1. FunctionMain then waits for initialization, subscribes ONCONTROLREQUEST to the
 * component, registers each usable name and finally configures the component with the server id
 * and path segment. When the component raises a request, the handler sends the event value to
 * every output slot whose name parameter equals the event's control point name.
 */
using System;
using Crestron;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;

namespace UserModule_ZENLETIX_CRESTFUL_SERIAL_CONTROL
{
    public class UserModuleClass_ZENLETIX_CRESTFUL_SERIAL_CONTROL : SplusObject
    {
        /// <summary>
        /// Static, so every instance of this module shares it; here it only guards the event
        /// subscription.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Outputs take join numbers 0 to 9 and names take 12 to 21, so slot 3's name gets 12 + 2 =
        /// 14.
        /// </summary>
        const uint CONTROLPOINTCHANGE__AnalogSerialOutput__ = 0;
        const uint CWSSERVERID__Parameter__ = 10;
        const uint CWSPATHSEGMENT__Parameter__ = 11;
        const uint CONTROLPOINTNAME__Parameter__ = 12;

        InOutArray<StringOutput> CONTROLPOINTCHANGE;
        UShortParameter CWSSERVERID;
        StringParameter CWSPATHSEGMENT;
        InOutArray<StringParameter> CONTROLPOINTNAME;
		private TallaVio.Components.StringControlComponent COMPONENT;
		
		
		public void ONCONTROLREQUEST ( Object __sender__ , TallaVio.EventArguments.StringEventArgs ARGS ) 
		{
			// Gives the component's calling thread an S+ execution context, which the finally
			// block's ObjectFinallyHandler closes.
			SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
			try
			{
				{
					ushort __FN_FOREND_VAL__1 = 10 ; 
					int __FN_FORSTEP_VAL__1 = 1 ; 
					for ( uint cpIndex = 1 ; (__FN_FORSTEP_VAL__1 > 0)  ? ( cpIndex  <= __FN_FOREND_VAL__1 ) : ( cpIndex  >= __FN_FOREND_VAL__1 ) ; cpIndex  += (uint)( __FN_FORSTEP_VAL__1 )) 
					{
						// Skips slots with no wired output or an empty name, so an unnamed slot
						// never matches a request.
						if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (Functions.TestForTrue ( IsSignalDefined( CONTROLPOINTCHANGE[cpIndex] ) ) && Functions.TestForTrue ( Functions.Length( CONTROLPOINTNAME[cpIndex] ) ) ) ))  ) ) 
						{
							// The match is an exact string comparison, and the loop does not stop
							// at the first hit, so duplicate names update every matching output.
							if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( CONTROLPOINTNAME[cpIndex] == ARGS .ControlPointName ))  ) ) 
							{
								CONTROLPOINTCHANGE[ cpIndex ] .UpdateValue( ARGS .Value ) ;
							} 
							
						} 
						
					}
					
				}
				
				
			}
			finally { ObjectFinallyHandler( ); }
			
			
		}
		
		
		public override Object FunctionMain (  object __obj__ ) 
		{
			
			try
			{
				SplusExecutionContext __context__ = SplusFunctionMainStartCode();
				
				WaitForInitializationComplete ( ) ; 
				// The subscription runs under the shared lock and happens before any names are
				// registered or the component is configured.
				g_criticalSection.Enter( ); try { COMPONENT.OnControlRequest  += new TallaVio.EventArguments.StringEventHandler( ONCONTROLREQUEST ); }
				finally { g_criticalSection.Leave( ); } ; 
				{
					ushort __FN_FOREND_VAL__2 = 10 ; 
					int __FN_FORSTEP_VAL__2 = 1 ; 
					for ( uint cpIndex = 1 ; (__FN_FORSTEP_VAL__2 > 0)  ? ( cpIndex  <= __FN_FOREND_VAL__2 ) : ( cpIndex  >= __FN_FOREND_VAL__2 ) ; cpIndex  += (uint)( __FN_FORSTEP_VAL__2 )) 
					{
						if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( (Functions.TestForTrue ( IsSignalDefined( CONTROLPOINTCHANGE[cpIndex] ) ) && Functions.TestForTrue ( Functions.Length( CONTROLPOINTNAME[cpIndex] ) ) ) ))  ) ) 
						{
							// Only slots that pass the same defined-and-named test as the handler
							// are registered with the component.
							COMPONENT . AddPointName( CONTROLPOINTNAME[ cpIndex ] .ToString() ) ; 
						} 
						
					}
					
				}
				
				// Runs last, after every usable name has been added.
				COMPONENT . Configure( CWSSERVERID  .Value, CWSPATHSEGMENT .ToString() ) ; 
				
				
			}
				
			catch (Exception e) { ObjectCatchHandler(e); }
			finally { ObjectFinallyHandler(); }
			// Returns the argument unchanged; any exception above goes to ObjectCatchHandler
			// instead of propagating.
			return __obj__;
			
		}
		
		public override void LogosSplusInitialize()
		{
			_SplusNVRAM = new SplusNVRAM( this );
			 
			CONTROLPOINTCHANGE  = new InOutArray<StringOutput>( 10, this );
			
			for( uint i = 0; i < 10; i++ )
			{
				// Slot i+1 gets join 0 + i, so slot 1 uses join 0 and slot 10 uses join 9.
				CONTROLPOINTCHANGE [i+1] = new Crestron.Logos.SplusObjects.StringOutput( CONTROLPOINTCHANGE__AnalogSerialOutput__ + i, this );
				m_StringOutputList.Add( CONTROLPOINTCHANGE__AnalogSerialOutput__ + i, CONTROLPOINTCHANGE [i+1] );
			}
			
			CWSSERVERID = new UShortParameter( CWSSERVERID__Parameter__, this );
			m_ParameterList.Add( CWSSERVERID__Parameter__, CWSSERVERID );
			
			CWSPATHSEGMENT = new StringParameter( CWSPATHSEGMENT__Parameter__, this );
			m_ParameterList.Add( CWSPATHSEGMENT__Parameter__, CWSPATHSEGMENT );
			
			CONTROLPOINTNAME = new InOutArray<StringParameter>( 10, this );
			
			for( uint i = 0; i < 10; i++ )
			{
				// Besides its own id, each name parameter also receives the base id 12.
				CONTROLPOINTNAME [i+1] = new Crestron.Logos.SplusObjects.StringParameter( CONTROLPOINTNAME__Parameter__ + i, CONTROLPOINTNAME__Parameter__, this );
				m_ParameterList.Add( CONTROLPOINTNAME__Parameter__ + i, CONTROLPOINTNAME [i+1] );
			}
			
			_SplusNVRAM.PopulateCustomAttributeList( true );
			
			NVRAM = _SplusNVRAM;
		}
		
		public override void LogosSimplSharpInitialize()
		{
			// FunctionMain relies on this instance existing before it subscribes and registers
			// names.
			COMPONENT = new TallaVio.Components.StringControlComponent( ) ;
			
		}
		
		
        public UserModuleClass_ZENLETIX_CRESTFUL_SERIAL_CONTROL (string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType) : base(InstanceName, ReferenceID, nEncodingType) {}
        
        
        SplusNVRAM _SplusNVRAM = null;
        
        
        /// <summary>
        /// Returns 1 for null and 0 otherwise, giving an S+ style integer result.
        /// </summary>
        public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
        
    [SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
    {
    
        public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        
    }   
    
    /// <summary>
    /// Turns each boolean result from the base event into 1 or 0.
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
   /// Turns the wait result into 1 or 0 for S+ callers.
   /// </summary>
   public class __CMutex__ : CMutex
   {
     public __CMutex__() {}
     public void Close() { base.Close(); }
     public void ReleaseMutex() { base.ReleaseMutex(); }
     public int WaitForMutex()
     { 
        return base.WaitForMutex() ? 1 : 0;
     }
   }
}
}
