/*
 * Checks the library pieces outside the file manager: texts read from the library's Language
 * resource, LVFileValidater, LVHexBinDisplay, LVImageNameEditor and LVInstrument. Instrument
 * derives from LVInstrument only to reach its protected window handle and Run. The editor test
 * closes the dialog with a timer so that EditValue can return. The instrument test runs a form
 * that closes itself on Shown and then checks that the AppDomain was unloaded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RaltaLia.Instruments;
using RaltaLia.Localization;
using Xunit;

namespace RaltaLia.Tests
{
    /// <summary>
    /// Tests of the texts, the validater, the hex display, the image name editor and the instrument base.
    /// </summary>
    public class LibraryTests
    {
        #region Instrument

        /// <summary>A caller's instrument.</summary>
        private class Instrument : LVInstrument
        {
            /// <summary>
            /// The handle comes as a string. A number is expected to become the handle, and any
            /// other text IntPtr.Zero.
            /// </summary>
            public Instrument(object aAcqFactory, string ahMainWnd)
                : base(aAcqFactory, ahMainWnd)
            {
            }

            public Instrument(Form aMainForm)
                : base(null, aMainForm)
            {
            }

            public IntPtr MainWindow
            {
                get { return mhMainWnd; }
            }

            public void Start(AppDomain aDomain)
            {
                Run(aDomain);
            }
        }
        #endregion
        #region Tests

        [Fact]
        public void TextsAreReadFromTheAssemblysStrings()
        {
            Assembly library = typeof(LVFile).Assembly;
            // ResourceManager.GetString returns null for a key that has no text, which is the case
            // for LKEY_1.
            Assert.Equal("The file \"{0}\" does not exist.", LVLanguage.GetText("LKEY_16", library));
            Assert.Equal("Unknown file format", LVLanguage.GetText("LKEY_21", library));
            Assert.Null(LVLanguage.GetText("LKEY_1", library));
        }

        [Fact]
        public void FileValidaterNamesTheMissingFile()
        {
            LVFileValidater validater = new LVFileValidater();
            string missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            // An empty string is valid and null is not. A missing file throws with the LKEY_16
            // text filled in with its path.
            Assert.True(validater.Validate(""));
            Assert.False(validater.Validate(null));
            Assert.True(validater.Validate(typeof(LVFile).Assembly.Location));
            LVValidaterException error = Assert.Throws<LVValidaterException>(() => validater.Validate(missing));
            Assert.Equal("The file \"" + missing + "\" does not exist.", error.Message);
        }

        [Fact]
        public void HexBinDisplayShowsAByte()
        {
            // 0xA5 shows as "A5": its high four bits are 1010 and its low four bits 0101.
            LVHexBinDisplay display = new LVHexBinDisplay(0xA5);
            Assert.Equal("A5", display.GetHexValue());
            Assert.Equal("1010", display.GetHighBin());
            Assert.Equal("0101", display.GetLowBin());
        }

        [Fact]
        public void ImageNameEditorKeepsTheValueOnCancel()
        {
            // This timer ticks on the message loop of the modal dialog. After 100 ms it closes the
            // first open form, which acts as a cancel, so the old value must come back.
            Timer cancel = new Timer();
            cancel.Interval = 100;
            cancel.Tick += (sender, e) => { if (Application.OpenForms.Count > 0) Application.OpenForms[0].Close(); };
            cancel.Start();
            object result = new LVImageNameEditor().EditValue(null, null, "old.png");
            cancel.Stop();
            Assert.Equal("old.png", result);
        }

        [Fact]
        public void InstrumentRunsItsFormThenUnloadsTheDomain()
        {
            object factory = new object();
            Instrument instrument = new Instrument(factory, "4660");
            Assert.Same(factory, instrument.AcqFactory);
            Assert.Equal(new IntPtr(4660), instrument.MainWindow);
            Assert.Equal(IntPtr.Zero, new Instrument(factory, "window").MainWindow);

            Form form = new Form();
            bool shown = false;
            form.Shown += (sender, e) => { shown = true; form.Close(); };
            // Run is expected to show the form until it closes and then unload the domain, so
            // reading FriendlyName afterwards throws.
            AppDomain domain = AppDomain.CreateDomain("instrument");
            new Instrument(form).Start(domain);
            Assert.True(shown);
            Assert.Throws<AppDomainUnloadedException>(() => domain.FriendlyName);
        }
        #endregion
    }
}
