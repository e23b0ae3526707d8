using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ADRF6720.Tests
{
    /// <summary>
    /// The jobs of ../shared/JOBS.md, run through Program as Main joins it, against the CyUSB
    /// stand-in. Program's state and the stand-in's registers last for the process, so all tests
    /// share one collection and each sets what it reads.
    /// </summary>
    [Collection("Program")]
    public class JobTests
    {
        static JobTests()
        {
            // Program opens its files from the current folder, as when run from its output folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        static void Main(params string[] args)
        {
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        [Fact]
        public void Job01_StartReadsTheChipIntoTheWindow()
        {
            Main("10", "0000000000110000");
            bool shown = false;
            EventHandler close = (s, e) => { if (Program.mainform.Visible) { shown = true; Program.mainform.Close(); } };
            Application.Idle += close;
            try { Main(); } finally { Application.Idle -= close; }

            Assert.True(shown);
            Assert.Equal("FX2 USB device found, connected", Program.mainform.textBox_usb_connected.Text);
            Assert.Equal(".hex file successfully loaded", Program.mainform.textBox_hex_file_loaded.Text);
            Assert.Equal("0x0030", Program.mainform.textBox_read_0x10.Text);
        }
    }
}
