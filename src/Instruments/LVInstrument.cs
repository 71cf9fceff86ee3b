using System;
using System.Windows.Forms;

using RaltaLia.Localization;

namespace RaltaLia.Instruments
{
	/// <summary>
	/// Banc de base des instruments virtuels.
	/// </summary>
	public abstract class LVInstrument : LVApp
    {
        #region enum InstrumentPort
        /// <summary>Instrument's server port numbers.</summary>
        public enum InstrumentPort
        {
			/// <summary>RTS instrument port number.</summary>
			LVRtsData = 9000,

			/// <summary>Data monitor instrument port number.</summary>
			LVDataMonitor = 9005,

			/// <summary>Radar display instrument port number.</summary>
            LVRadarDisplayAnalogique = 9010,

			/// <summary>Digital radar display instrument port number.</summary>
            LVRadarDisplayDigital = 9015,

			/// <summary>Trend recorder instrument port number.</summary>
            LVTrendRecorder = 9020,

			/// <summary>HVAC instrument port number.</summary>
			LVHvacData = 9025,

			/// <summary>Dam analog instrument port number.</summary>
            LVDamAntData = 9030,

			/// <summary>Oscilloscope Load Subsystem instrument port number.</summary>
			LVOScopeData = 9035,

			/// <summary>DCTS instrument port number.</summary>
            LVDctsData = 9100,

			/// <summary>TrueRMS DCTS instrument port number.</summary>
			LVTrmsData = 9105,

			/// <summary>Spectrum instrument port number.</summary>
			LVSpectrumData = 9110,

			/// <summary>Scope instrument port number.</summary>
			LVScopeData = 9115,

			/// <summary>Logic analyser instrument port number.</summary>
			LVLogicAnalyserData = 9120,

			/// <summary>Power meter instrument port number.</summary>
			LVPowerMeterData = 9125,

			/// <summary>Ammeter instrument port number.</summary>
			LVAmmeterData = 9130,

			/// <summary>Voltmeter instrument port number.</summary>
			LVVoltMeterData = 9135,

			/// <summary>SWR meter instrument port number.</summary>
			LVSWRMeterData = 9140,

			/// <summary>Dam digital instrument port number.</summary>
            LVDamMWData = 9145,

			/// <summary>Data table instrument port number.</summary>
			LVDataTableData = 9150,

			/// <summary>Smith chart instrument port number.</summary>
			LVSmithChartData = 9155,

			/// <summary>Graph instrument port number.</summary>
			LVGraphData = 9160,

			/// <summary>DCT System instrument port number.</summary>
			LVDacEmsData = 9165,

			/// <summary>Phasor instrument port number.</summary>
			LVPhasorData = 9170,

			/// <summary>Metering instrument port number.</summary>
			LVMeteringData = 9175,

			/// <summary>Satellite dish instrument port number.</summary>
			LVSatelliteData = 9180,

			/// <summary>Chopper control unit port number.</summary>
			LVChopperCTRLData = 9185,

			/// <summary>8960 equipment instrument port number.</summary>
			LV8960CtrlData = 9190,

			/// <summary>Harmonic converter unit instrument port number.</summary>
			LVHarmonicData = 9195,

			/// <summary>Thyristor control unit instrument port number.</summary>
			LVThyristorCtrlData = 9200,

			/// <summary>Analog output modules instrument port number.</summary>
			LVAnalogOutputData = 9205,

			/// <summary>Series compensation module instrument port number.</summary>
			LVSeriesCompensationData = 9210,

            /// <summary>PWM Rectifier instrument port number.</summary>
            LVPwmRectifierData = 9215,

			/// <summary>HVDC instrument port number.</summary>
			LVHvdcData = 9220,

			/// <summary>Home Energy Equipment instrument port number.</summary>
			LVHomeEnergyData = 9225,

			/// <summary>Static Synchronous Compensator instrument port number.</summary>
			LVStatComData = 9230,

			/// <summary>Power Meter Synchronous Machine instrument port number.</summary>
			LVPmsmData = 9235,

			/// <summary>Generator Control Unit instrument port number.</summary>
			LVGeneratorCtrlData = 9240,

			/// <summary>Static Var Compensation instrument port number.</summary>
			LVSvcData = 9245,

			/// <summary>Synchroscope instrument port number.</summary>
		    LVSynchroscopeData = 9250,

			/// <summary>Doubly-Fed Induction Generator instrument port number.</summary>
		    LVDfigData = 9255,

			/// <summary>8540 equipment instrument port number.</summary>
		    LV8540CtrlData = 9260
        }
        #endregion

        protected object   mAcqFactory;

        /// <summary>
        /// The window handle arrives as decimal text. The chained constructor runs first, so the
        /// base is built with no form and no settings before the handle is set.
        /// </summary>
        public LVInstrument(object acqFactory, string ahMainWnd)
            :this(acqFactory, null, null)
        {
            try
            {
                // Convert.ToInt32 parses decimal only. "1234" gives handle 1234, but text such as
                // "0x4D2", or a value outside Int32 range, throws and falls to the catch. A null
                // string converts to 0.
                mhMainWnd = new IntPtr(Convert.ToInt32(ahMainWnd));
            }
            catch
            {
                // Any parse failure leaves a zero handle instead of failing construction.
                mhMainWnd = IntPtr.Zero;
            }
        }

		/// <summary>
		/// Gets the Acquisition Factory.
		/// </summary>
        public object AcqFactory
        {
            get { return mAcqFactory; }
        }

        protected LVInstrument(object acqFactory)
			: this(acqFactory, null, null)
		{
		}

		protected LVInstrument(object acqFactory, System.Windows.Forms.Form mainForm)
			: this(acqFactory, mainForm, null)
		{
		}

		/// <summary>
		/// All other constructors chain here. The factory is stored exactly as given, with no null
		/// check.
		/// </summary>
		protected LVInstrument(object acqFactory, System.Windows.Forms.Form mainForm, LVCommonSettings settings)
			: base(mainForm, settings)
		{
			mAcqFactory = acqFactory;
		}

		/// <summary>
		/// The object parameter fits ParameterizedThreadStart. args must be an AppDomain, or the
		/// cast throws before the message loop starts.
		/// </summary>
		[STAThread]
        protected void Run(object args)
        {
            AppDomain domain = (AppDomain)args;
            // Blocks until mMainForm closes, so the domain is unloaded only after the form is
            // gone.
            Application.Run(mMainForm);
            AppDomain.Unload(domain);
            // Collect and then wait for finalizers, so objects released by the closed form are
            // finalized before Run returns.
            GC.Collect();
            GC.WaitForPendingFinalizers();
		}
	}
}
