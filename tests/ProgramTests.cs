/*
 * Tests the register tool end to end: Main is entered by reflection to build Program.mainform and
 * Program.myDevice, then user actions are raised on the form's controls and registers are read
 * back through the device's control endpoint. Click, Enter and Pick reach protected event raisers
 * or force an index change, so the real handlers run even though the window is mostly never shown.
 * Most expected register values are field values shifted into place, spelled out as sums such as 9
 * * 4096 + 5 * 256.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ADRF6720.Tests
{
    /// <summary>
    /// What the tool does, run through Program as Main joins it, against the CyUSB stand-in, then
    /// the rules it rests on. Program's state and the stand-in's registers last for
    /// the process, so all tests share one collection and each sets what it reads.
    /// </summary>
    [Collection("Program")]
    public class ProgramTests
    {
        /// <summary>
        /// Read afresh on each use, so it names the form built by the latest Main call; a test must
        /// call Main before touching W.
        /// </summary>
        static Form1 W { get { return Program.mainform; } }

        static ProgramTests()
        {
            // Program opens its files from the current folder, as when run from its output folder.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        /// <summary>
        /// Main is non-public, so it is called by reflection; any exception it throws arrives
        /// wrapped in TargetInvocationException, as Main_MapsRegisterNamesAndReadsSixteenDigits
        /// expects.
        /// </summary>
        static void Main(params string[] args)
        {
            // args is wrapped in its own object array so the string[] is passed as Main's single
            // parameter.
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        // Any single argument but "load" builds and wires everything without a window.
        static void Start()
        {
            Main("start");
        }

        // Reads a register as Program's own reads do.
        static int Reg(int address)
        {
            // Two bytes come back, high byte first: 0x3a and 0x80 give 58 * 256 + 128 = 0x3a80.
            byte[] buf = new byte[2];
            int len = 2;
            // The address goes in the endpoint's Value field; the Assert fails the test if
            // XferData reports failure instead of returning the zeroed buffer.
            Program.myDevice.ControlEndPt.Direction = CyUSB.CyConst.DIR_FROM_DEVICE;
            Program.myDevice.ControlEndPt.Value = (ushort)address;
            Assert.True(Program.myDevice.ControlEndPt.XferData(ref buf, ref len));
            return buf[0] * 256 + buf[1];
        }

        // Writes a register by hand, as the Write button does.
        static void Set(int address, int data)
        {
            // Both boxes take decimal text, so Set(34, 14976) writes 0x3a80; the write goes
            // through the button's handler and so is logged like a hand entry.
            W.textbox_Address.Text = address.ToString();
            W.textbox_write_Data.Text = data.ToString();
            Click(W.button_write);
        }

        // A mouse click: a checkbox toggles, then Click is raised. (Mono's PerformClick does nothing
        // on a window that is not shown.)
        static void Click(Control control)
        {
            // OnClick is protected, so it is looked up on Control; Invoke dispatches virtually, so
            // a CheckBox's own override runs and toggles it.
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        static void Check(CheckBox box, bool state)
        {
            // Set to the opposite first so the toggling click lands on state whatever the box
            // held; Check(box, false) goes true, then false.
            box.Checked = !state;
            Click(box);
        }

        // Picks a list entry; the list's handlers run only when the index changes.
        static void Pick(ComboBox box, int index)
        {
            // Step away first when the index already matches, 0 to 1 and anything else to 0; the
            // handlers run for that interim index too, then again for the wanted one.
            if (box.SelectedIndex == index) box.SelectedIndex = index == 0 ? 1 : 0;
            box.SelectedIndex = index;
        }

        static void Enter(TextBox box, string text)
        {
            box.Text = text;
            // Raises the Return key-down the boxes' handlers respond to; OnKeyDown is protected
            // and so invoked by reflection.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { new KeyEventArgs(Keys.Return) });
        }

        // The LO frequency set from the window: 153.6 MHz reference, REF_SEL 3, 25 Hz steps.
        static void Tune(string lo)
        {
            // Settings go in before the LO frequency, whose Enter comes last so the divider words
            // are computed from all of them; with REF_SEL 3 the PFD is 38.4, a quarter of 153.6.
            Pick(W.combobox_vco_sel, 2);
            Pick(W.combobox_div_mode, 0);
            Enter(W.textBox_ref_in, "153.6");
            Pick(W.combobox_ref_div_sel, 3);
            Enter(W.textBox_step_size, "25");
            Enter(W.textBox_step_size_mult, "1");
            Enter(W.textBox_lo_out_freq, lo);
        }

        // Each click, on and off, leaves the box's bit in the register as the box shows it.
        static void AssertEachClickWritesItsBit(CheckBox[] boxes, int[] bits, int address)
        {
            // bits[i] is the bit of boxes[i]; two clicks test both setting and clearing and leave
            // the box as it started.
            for (int i = 0; i < boxes.Length; i++)
            {
                Click(boxes[i]);
                Assert.Equal(boxes[i].Checked, (Reg(address) >> bits[i] & 1) == 1);
                Click(boxes[i]);
                Assert.Equal(boxes[i].Checked, (Reg(address) >> bits[i] & 1) == 1);
            }
        }

        static void Handler(string name)
        {
            // Calls a private static Program handler with null sender and args, as if its event
            // had fired, since no device arrives or leaves.
            typeof(Program).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });
        }

        [Fact]
        public void StartReadsTheChipIntoTheWindow()
        {
            // Two arguments write one register: name "10" means address 16, and the sixteen binary
            // digits are 0x30, which sets bits 4 and 5.
            Main("10", "0000000000110000");
            bool shown = false;
            // Main with no arguments shows the window and runs the message loop; the Idle handler
            // closes the form once it is visible so Main returns, and shown proves it appeared.
            EventHandler close = (s, e) => { if (Program.mainform.Visible) { shown = true; Program.mainform.Close(); } };
            Application.Idle += close;
            // Unhooked in finally so the handler cannot close windows in later tests.
            try { Main(); } finally { Application.Idle -= close; }

            Assert.True(shown);
            Assert.Equal("FX2 USB device found, connected", W.textBox_usb_connected.Text);
            Assert.Equal(".hex file successfully loaded", W.textBox_hex_file_loaded.Text);
            Assert.Equal("0x0030", W.textBox_read_0x10.Text);
            Assert.True(W.checkbox_reg10_b04.Checked && W.checkbox_reg10_b05.Checked);
        }

        [Fact]
        public void CommandLineWritesOneRegister()
        {
            // Name "22" maps to address 34 and 0011 1010 1000 0000 is 0x3a80; the two-argument
            // form leaves the firmware unloaded.
            Main("22", "0011101010000000");

            Assert.Equal(0x3a80, Reg(34));
            Assert.Equal(".hex file not loaded", W.textBox_hex_file_loaded.Text);
        }

        [Fact]
        public void Main_MapsRegisterNamesAndReadsSixteenDigits()
        {
            // The name is mapped, not read as hex: "46" writes address 100 while "10" writes 16.
            Main("46", "1000000000000101");
            Assert.Equal(0x8005, Reg(100));
            Main("10", "0000000000000010");
            Assert.Equal(2, Reg(16));

            // Fewer than sixteen digits fail with ArgumentOutOfRangeException, wrapped by the
            // reflective call.
            var e = Assert.Throws<TargetInvocationException>(() => Main("10", "0101"));
            Assert.IsType<ArgumentOutOfRangeException>(e.InnerException);
        }

        [Fact]
        public void LoadArgumentLoadsTheFirmware()
        {
            // Only the single argument "load" loads the firmware; any other single argument resets
            // the status text.
            Main("load");
            Assert.Equal(".hex file successfully loaded", W.textBox_hex_file_loaded.Text);
            Assert.Equal(System.Drawing.Color.Green, W.textBox_hex_file_loaded.BackColor);

            Main("other");
            Assert.Equal(".hex file not loaded", W.textBox_hex_file_loaded.Text);
        }

        [Fact]
        public void WriteByHandIsLoggedNewestFirst()
        {
            Start();
            Set(48, 0x12);
            Set(34, 14976);

            Assert.Equal(0x3a80, Reg(34));
            // Each write logs 0x, two hex digits of address, a colon, 0x and four hex digits, one
            // per line, newest line first.
            Assert.StartsWith("0x22:0x3a80\n0x30:0x0012\n", W.textBoxData.Text);
        }

        [Fact]
        public void ClearWriteEmptiesTheLog()
        {
            Start();
            Set(48, 1);
            Click(W.button_ClearWrite);

            Assert.Equal("", W.textBoxData.Text);
        }

        [Fact]
        public void ReadByHandShowsTheRegister()
        {
            Start();
            Set(72, 0x1234);
            W.textbox_Address.Text = "72";
            // The Read button takes its address from the same decimal box as Write and shows the
            // value as 0x plus four hex digits.
            Click(W.button_read_dut);

            Assert.Equal("0x1234", W.textBox_read_data.Text);
        }

        [Fact]
        public void ReadbackFillsTheWindow()
        {
            Start();
            // Tune first so the frequency boxes hold the 2000 MHz setting that the readback must
            // recompute.
            Tune("2000");
            Set(64, 0x45);
            Set(66, 0);
            Set(67, 5);
            Set(68, 2);
            Set(73, 0x201);
            Set(1, 0x216);
            int reg34 = Reg(34);
            Click(W.button_dut_to_gui);

            Assert.Equal("0x0034", W.textBox_read_0x02.Text);
            Assert.Equal("0x0045", W.textBox_read_0x40.Text);
            // 0x45 = 64 + 4 + 1 splits into clk_edge bit 0 = 1, cpctrl bits 2 to 4 = 1 and abldly
            // bits 5 and 6 = 2, the layout the sigma-delta write test builds.
            Assert.Equal(new[] { 1, 1, 2 }, new[] { W.combobox_clk_edge.SelectedIndex, W.combobox_cpctrl.SelectedIndex, W.combobox_abldly.SelectedIndex });
            // Selecting the lists during readback leaves the registers holding the values just
            // written.
            Assert.Equal(0x45, Reg(64));
            // Register 68 = 2 sets bit 1, which is sdm_divd_clr.
            Assert.Equal(1, W.combobox_sdm_divd_clr.SelectedIndex);
            Assert.Equal(2, Reg(68));
            // Register 73 = 0x201 = 1 * 512 + 1 gives slope 1 and offset 1.
            Assert.Equal(new[] { 5, 1, 1 }, new[] { W.combobox_dith_val.SelectedIndex, W.comboBox_VTUNE_DAC_OFFSET.SelectedIndex, W.comboBox_VTUNE_DAC_SLOPE.SelectedIndex });
            Assert.Equal(new[] { 5, 0x201 }, new[] { Reg(67), Reg(73) });
            // Showing the output range presets no registers.
            Assert.Equal(new[] { 0x216, reg34 }, new[] { Reg(1), Reg(34) });
            // 0x216 has bits 1, 2, 4 and 9 set, so b1 is checked and b0 is not.
            Assert.True(W.checkbox_reg01_b1.Checked && !W.checkbox_reg01_b0.Checked && W.comboBox_QUAD_DIV_EN.SelectedIndex == 1);
            // VCO 4000 is twice the 2000 MHz LO, and step 25 is recovered from the registers.
            Assert.Equal(4000, double.Parse(W.textBox_VCO_freq.Text), 6);
            Assert.Equal(2000, double.Parse(W.textBox_lo_out_freq.Text), 6);
            Assert.Equal(25, double.Parse(W.textBox_step_size.Text), 6);
        }

        [Fact]
        public void Readback_DecodesFieldsCapsCodesAndShowsTheChipId()
        {
            Start();
            Pick(W.comboBox_QUAD_DIV_EN, 0);
            Pick(W.combobox_vco_sel, 4);
            Set(16, 0x22);
            Set(33, 0x2f);
            // Cleared first so its checked state after readback can only come from bit 5 of
            // 0x3aa6.
            Check(W.checkbox_DRVDIV2_EN, false);
            Set(34, 0x3aa6);
            Set(48, 0x32);
            Set(64, 0x7c);
            Set(126, 0x8521);
            Set(127, 0x5345);
            Click(W.button_dut_to_gui);

            // 0x22 sets bits 1 and 5 of register 16.
            Assert.True(W.checkbox_reg10_b01.Checked && W.checkbox_reg10_b05.Checked && !W.checkbox_reg10_b02.Checked);
            // 0x2f & 7 is 7 yet the ref divider list shows 4; bit 3 and bits 4 and 5 of 0x2f give
            // polarity 1 and mux 2.
            Assert.Equal(new[] { 4, 1, 2 }, new[] { W.combobox_ref_div_sel.SelectedIndex, W.combobox_PFD_Polarity.SelectedIndex, W.combobox_ref_mux_sel.SelectedIndex });
            // 0x3aa6 gives R4SEL 3 in bits 12 to 15, R2SEL 0xa = 10 in bits 8 to 11 and LO_DRV_LVL
            // 2 in bits 6 and 7; its low three bits are 6, shown as 4, the last of vco_sel's five
            // items.
            Assert.Equal(new[] { 4, 2, 10, 3 }, new[] { W.combobox_vco_sel.SelectedIndex, W.combobox_LO_DRV_LVL.SelectedIndex, W.combobox_VCO_LDO_R2SEL.SelectedIndex, W.combobox_VCO_LDO_R4SEL.SelectedIndex });
            // DRVDIV2_EN (bit 5) stays on the chip.
            Assert.True(W.checkbox_DRVDIV2_EN.Checked);
            Assert.Equal(0x20, Reg(34) & 0x20);
            // 0x32 puts bal_cout_1 3 in the upper nibble and bal_cin_1 2 in the lower.
            Assert.Equal(new[] { 2, 3 }, new[] { W.combobox_bal_cin_1.SelectedIndex, W.combobox_bal_cout_1.SelectedIndex });
            // 0x7c holds cpctrl code 7 in bits 2 to 4, shown as 4, the top of its five items, with
            // abldly 3 and clk_edge 0.
            Assert.Equal(new[] { 0, 4, 3 }, new[] { W.combobox_clk_edge.SelectedIndex, W.combobox_cpctrl.SelectedIndex, W.combobox_abldly.SelectedIndex });
            // 0x8521's low three nibbles 1, 2 and 5 give FE_VER, BE_VER and VARIANT and bit 15
            // gives IS_RESET; 0x5345 gives PART_ID 0x345 = 837 and SIF_VER 5 in the top nibble.
            Assert.Equal(new[] { "1", "2", "5", "1", "837", "5" }, new[] { W.textBox_FE_VER.Text, W.textBox_BE_VER.Text, W.textBox_VARIANT.Text, W.textBox_IS_RESET.Text, W.textBox_PART_ID.Text, W.textBox_SIF_VER.Text });
        }

        [Fact]
        public void SoftwareResetWritesZeroToAddressZero()
        {
            Start();
            // A nonzero value first so the zero read after the reset button proves it wrote.
            Set(0, 0x55);
            Click(W.button_software_reset);

            Assert.Equal(0, Reg(0));
        }

        [Fact]
        public void EnableAllAndDisableAllPresetRegisterOne()
        {
            Start();
            // 65151 is 0xfe7f: every bit but 7 and 8 set.
            Click(W.EnableAll);
            Assert.Equal(65151, Reg(1));

            Click(W.Disable_All);
            Assert.Equal(0, Reg(1));
        }

        [Fact]
        public void RegisterOneCheckboxesWriteTheirBits()
        {
            Start();
            var boxes = new[] { W.checkbox_reg01_b0, W.checkbox_reg01_b1, W.checkbox_reg01_b2, W.checkbox_reg01_b3, W.checkbox_reg01_b4,
                W.checkbox_reg01_b5, W.checkbox_reg01_b6, W.checkbox_reg01_b7, W.checkbox_reg01_b8, W.checkbox_reg01_b10 };
            int[] bits = { 0, 1, 2, 3, 4, 5, 6, 7, 8, 10 };
            AssertEachClickWritesItsBit(boxes, bits, 1);

            // Clearing one bit leaves every other bit of register 1 alone.
            for (int i = 0; i < boxes.Length; i++)
            {
                Click(W.EnableAll);
                Check(boxes[i], false);
                // For bit 2 the expected value is 65151 - 4 = 65147; bits 7 and 8 are already
                // clear, so for them it stays 65151.
                Assert.Equal(65151 & ~(1 << bits[i]), Reg(1));
            }
        }

        [Fact]
        public void Register16CheckboxesWriteTheirBits()
        {
            Start();
            var boxes = new[] { W.checkbox_reg10_b01, W.checkbox_reg10_b02, W.checkbox_reg10_b03, W.checkbox_reg10_b04, W.checkbox_reg10_b05,
                W.checkbox_reg10_b06, W.checkbox_reg10_b07, W.checkbox_reg10_b08, W.checkbox_reg10_b09, W.checkbox_reg10_b10 };
            // Register 16's boxes cover bits 1 to 10 in order.
            AssertEachClickWritesItsBit(boxes, new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 }, 16);
        }

        [Fact]
        public void OutputRangePresetsWriteRegistersOneAnd34()
        {
            Start();
            // index: register 1, the bits of register 34 that the preset fixes, and their value.
            var presets = new[] { new[] { 1, 1598, 0xffc0, 41472 }, new[] { 2, 3134, 0xfff8, 41472 }, new[] { 0, 1024, 0xffff, 0 }, new[] { 3, 1552, 0xffff, 4 } };
            // Setting the index a list already has raises no change, so when it starts at 1 the
            // first two presets swap, keeping every step a real change.
            if (W.comboBox_QUAD_DIV_EN.SelectedIndex == 1) presets = new[] { presets[1], presets[0], presets[2], presets[3] };
            foreach (var p in presets)
            {
                W.comboBox_QUAD_DIV_EN.SelectedIndex = p[0];
                // Index 1, for example, writes 1598 to register 1 and leaves 0xa200 in bits 6 to
                // 15 of register 34.
                Assert.Equal(p[1], Reg(1));
                Assert.Equal(p[3], Reg(34) & p[2]);
            }
        }

        [Fact]
        public void LoFrequencyGivesTheDividerWords()
        {
            Start();
            Tune("2000");

            // (52 + 128 / 1536) * 38.4 = 1996.8 + 3.2 = 2000, and MOD 1536 = 38.4 / 0.025.
            Assert.Equal(new[] { 52, 128, 1536 }, new[] { Reg(2), Reg(3), Reg(4) });
            Assert.Equal(new[] { "52", "128", "1536", "38.4" }, new[] { W.textBox_int.Text, W.textBox_frac.Text, W.textBox_mod.Text, W.textBox_pfd_freq.Text });

            // Enter in each of the other boxes recomputes too.
            Enter(W.textBox_ref_in, "76.8");
            // A 76.8 reference halves the PFD to 19.2, so INT doubles to 104.
            Assert.Equal(104, Reg(2));
            Enter(W.textBox_step_size, "50");
            // Step 50 gives MOD 19.2 / 0.05 = 384 and FRAC 64, since 64 / 384 of 19.2 is still
            // 3.2.
            Assert.Equal(new[] { 104, 64, 384 }, new[] { Reg(2), Reg(3), Reg(4) });
            // Log cleared so the check sees only writes from the multiplier entry, which rewrites
            // register 2 as 0x68 = 104 though INT is unchanged.
            Click(W.button_ClearWrite);
            Enter(W.textBox_step_size_mult, "2");
            Assert.Contains("0x02:0x0068", W.textBoxData.Text);
        }

        [Fact]
        public void CalcSynth_PicksTheLoDividerAndVcoInEachBand()
        {
            Start();
            // LO MHz: DIV4_EN, DIV8_EN, VCO_SEL.
            var bands = new[] { new[] { 2500, 0, 0, 0 }, new[] { 2000, 0, 0, 2 }, new[] { 1100, 1, 0, 1 }, new[] { 1000, 1, 0, 2 }, new[] { 500, 1, 1, 2 }, new[] { 400, 1, 1, 3 } };
            foreach (var b in bands)
            {
                Tune(b[0].ToString());
                // Low five bits of register 34: DIV4_EN is bit 3, DIV8_EN bit 4 and VCO_SEL below
                // them; at 500 MHz both dividers are on with VCO_SEL 2, giving 26.
                Assert.Equal(b[1] * 8 + b[2] * 16 + b[3], Reg(34) & 0x1f);
                Assert.Equal(new[] { b[1] == 1, b[2] == 1 }, new[] { W.checkbox_DIV4_EN.Checked, W.checkbox_DIV8_EN.Checked });
            }
            // The last band, 400 MHz, leaves (41 + 256 / 384) * 38.4 = 1600 in the divider words.
            Assert.Equal(new[] { 41, 256, 384 }, new[] { Reg(2), Reg(3), Reg(4) });

            // VCO_SEL 4 bypasses the divider choice.
            Tune("2000");
            Pick(W.combobox_vco_sel, 4);
            Enter(W.textBox_lo_out_freq, "2100");
            // No LO divider bits, VCO 4200 is twice 2100, and 2100 / 38.4 = 54.69 gives INT 54.
            Assert.Equal(4, Reg(34) & 0x1f);
            Assert.Equal("4200", W.textBox_VCO_freq.Text);
            Assert.Equal(54, Reg(2));
        }

        [Fact]
        public void IncAndDecStepTheLo()
        {
            Start();
            Tune("2000");
            // One step adds 0.025 MHz, so FRAC rises from 128 to 129 with MOD 1536; Dec undoes it
            // exactly.
            Click(W.button_inc);
            Assert.Equal("2000.025", W.textBox_lo_out_freq.Text);
            Assert.Equal(129, Reg(3));

            Click(W.button_dec);
            Assert.Equal("2000", W.textBox_lo_out_freq.Text);
            Assert.Equal(128, Reg(3));
        }

        [Fact]
        public void DivModeWritesTheModeBit()
        {
            Start();
            Tune("2000");
            // Visible is only true for controls of a shown form, so the window is shown here and
            // closed in finally.
            W.Show();
            try
            {
                Pick(W.combobox_div_mode, 1);
                // Mode 1 adds bit 11, 2048, to register 2 and hides the step size box.
                Assert.Equal(52 + 2048, Reg(2));
                Assert.False(W.textBox_step_size.Visible);

                Pick(W.combobox_div_mode, 0);
                Assert.Equal(52, Reg(2));
                Assert.True(W.textBox_step_size.Visible);
            }
            finally { W.Close(); }
        }

        [Fact]
        public void ReferencePathWritesRegister33()
        {
            Start();
            Tune("2000");
            Pick(W.combobox_ref_div_sel, 1);
            // REF_SEL 1 passes 153.6 straight to the PFD, and 2000 / 153.6 = 13.02 gives INT 13.
            Assert.Equal("153.6", W.textBox_pfd_freq.Text);
            Assert.Equal(13, Reg(2));

            Pick(W.combobox_ref_div_sel, 3);
            Pick(W.combobox_PFD_Polarity, 0);
            Pick(W.combobox_ref_mux_sel, 2);
            // PFD polarity 0 and mux 2 with REF_SEL 3 give 32 + 3 in register 33.
            Assert.Equal(32 + 3, Reg(33));
            Assert.Equal("38.4", W.textBox_pfd_freq.Text);
            Assert.Equal(52, Reg(2));
        }

        [Fact]
        public void ChargePumpWritesRegister32()
        {
            Start();
            Pick(W.combobox_bleed, 9);
            Pick(W.combobox_cscale, 2);

            // bleed 9 fills the low bits and cscale index 2 appears as 7 from bit 10 up: 7 * 1024
            // + 9 = 7177.
            Assert.Equal(7 * 1024 + 9, Reg(32));
        }

        [Fact]
        public void VcoAndLoDriveWriteRegister34()
        {
            Start();
            Pick(W.combobox_vco_sel, 4);
            Pick(W.combobox_LO_DRV_LVL, 3);
            Pick(W.combobox_VCO_LDO_R2SEL, 5);
            Pick(W.combobox_VCO_LDO_R4SEL, 9);
            Check(W.checkbox_DIV4_EN, true);
            Check(W.checkbox_DIV8_EN, true);
            Check(W.checkbox_DRVDIV2_EN, true);

            // = 38396: R4SEL at bit 12, R2SEL at bit 8, LO_DRV_LVL at bit 6, then DRVDIV2_EN 32,
            // DIV8_EN 16, DIV4_EN 8 and VCO_SEL 4.
            Assert.Equal(9 * 4096 + 5 * 256 + 3 * 64 + 32 + 16 + 8 + 4, Reg(34));
        }

        [Fact]
        public void ModulatorListsWriteRegisters48To51()
        {
            Start();
            Pick(W.combobox_bal_cin_1, 2);
            Pick(W.combobox_bal_cout_1, 3);
            Pick(W.combobox_MOD_CDAC, 5);
            Pick(W.combobox_MOD_RDAC, 7);
            Pick(W.combobox_ILO, 1);
            Pick(W.combobox_QLO, 2);
            Pick(W.combobox_POLi, 3);
            Pick(W.combobox_POLq, 1);
            Pick(W.combobox_DCOFFI, 3);
            Pick(W.combobox_DCOFFQ, 5);

            // Register 50 packs ILO 1, QLO 2 * 16, POLi 3 * 256 and POLq 1 * 1024; register 51
            // holds DCOFFI 3 in the high byte and DCOFFQ 5 in the low.
            Assert.Equal(new[] { 50, 7 * 64 + 5, 1024 + 768 + 32 + 1, 0x0305 }, new[] { Reg(48), Reg(49), Reg(50), Reg(51) });
        }

        [Fact]
        public void SigmaDeltaListsWriteRegisters64To68()
        {
            Start();
            Pick(W.combobox_clk_edge, 1);
            Pick(W.combobox_cpctrl, 3);
            Pick(W.combobox_abldly, 2);
            Pick(W.combobox_dith_en, 1);
            Pick(W.combobox_dith_mag, 2);
            // Index 4100 lies past 4095, inside the extra entries the dith_val list carries, and
            // reaches register 67 unchanged.
            Pick(W.combobox_dith_val, 4100);
            Pick(W.combobox_BANDCAL, 1);
            Pick(W.combobox_sdm_divd_clr, 1);

            // Register 68 gets BANDCAL in bit 0 and sdm_divd_clr in bit 1, so both on give 3.
            Assert.Equal(new[] { 64 + 12 + 1, 4 + 8, 4100, 3 }, new[] { Reg(64), Reg(66), Reg(67), Reg(68) });
        }

        [Fact]
        public void VcoBandListsWriteRegisters69_73And96()
        {
            Start();
            Pick(W.combobox_BAND, 33);
            Pick(W.combobox_VCO_BAND_SRC, 1);
            Pick(W.combobox_VTUNE_CTRL, 2);
            Pick(W.comboBox_VTUNE_DAC_OFFSET, 180);
            Pick(W.comboBox_VTUNE_DAC_SLOPE, 10);
            Pick(W.combobox_SCAN_EN, 1);

            // Register 69: BAND 33 low, VCO_BAND_SRC 128, VTUNE_CTRL 2 * 256; register 73: offset
            // 180 plus slope 10 * 512.
            Assert.Equal(new[] { 512 + 128 + 33, 180 + 10 * 512, 1 }, new[] { Reg(69), Reg(73), Reg(96) });
        }

        [Fact]
        public void SaveWritesTheRegisterFile()
        {
            Start();
            Set(48, 0x33);
            W.textBox_textfile.Text = "saved";
            // The file goes to device_save_states under the typed name with .txt added.
            Click(W.button_write_txt);

            string[] lines = File.ReadAllLines(Path.Combine("device_save_states", "saved.txt"));
            // Two header lines, then one line per register, 22 in all.
            Assert.Equal(24, lines.Length);
            Assert.StartsWith("ADRF6720:", lines[0]);
            Assert.StartsWith("PFD Freq:", lines[1]);
            Assert.Equal("0x01 0x02 0x03 0x04 0x10 0x20 0x21 0x22 0x30 0x31 0x32 0x33 0x40 0x42 0x43 0x44 0x45 0x46 0x47 0x48 0x49 0x60",
                string.Join(" ", lines.Skip(2).Select(l => l.Substring(0, 4))));
            Assert.All(lines.Skip(2), l => Assert.Matches("^0x[0-9a-f]{2}:0x[0-9a-f]{4}$", l));
            // 0x30 is the ninth register listed, so it sits at index 2 + 8 = 10.
            Assert.Equal("0x30:0x0033", lines[10]);
        }

        [Fact]
        public void LoadReplaysTheFileAndReadsItBack()
        {
            Start();
            // Every register zero except 0x47 = 71, set to 0xbeef.
            var lines = new[] { "ADRF6720:now", "PFD Freq:38.4" }.Concat(
                new[] { 0x01, 0x02, 0x03, 0x04, 0x10, 0x20, 0x21, 0x22, 0x30, 0x31, 0x32, 0x33, 0x40, 0x42, 0x43, 0x44, 0x45, 0x46, 0x47, 0x48, 0x49, 0x60 }
                .Select(a => string.Format("0x{0:x2}:0x{1:x4}", a, a == 0x47 ? 0xbeef : 0)));
            File.WriteAllLines(Path.Combine("device_save_states", "replayed.txt"), lines);
            // Register 71 cleared first so 0xbeef can only come from the replayed file.
            Set(71, 0);
            W.textBox_textfile.Text = "replayed";
            Click(W.button_read_txt);

            Assert.Equal(0xbeef, Reg(71));
            Assert.Equal("0xbeef", W.textBox_read_0x47.Text);
            // The PFD box takes its value from the file's second header line.
            Assert.Equal("38.4", W.textBox_pfd_freq.Text);

            // A name that matches no file writes nothing.
            Click(W.button_ClearWrite);
            W.textBox_textfile.Text = "missing";
            Click(W.button_read_txt);
            Assert.Equal("", W.textBoxData.Text);
        }

        [Fact]
        public void RemovalAndAttachUpdateTheStatusAndStopWrites()
        {
            Start();
            Set(72, 1);
            // Removal updates both status boxes without a real unplug.
            Handler("usbDevices_DeviceRemoved");
            Assert.Equal("FX2 USB device disconnected", W.textBox_usb_connected.Text);
            Assert.Equal(".hex file is unloaded", W.textBox_hex_file_loaded.Text);

            // Nothing is sent while the bridge is away.
            Click(W.button_ClearWrite);
            Set(72, 2);
            // Register 72 keeps the 1 written before removal and the log stays empty.
            Assert.Equal(1, Reg(72));
            Assert.Equal("", W.textBoxData.Text);

            Handler("usbDevices_DeviceAttached");
            Assert.Equal("FX2 USB device found, connected", W.textBox_usb_connected.Text);
            Assert.Equal(System.Drawing.Color.Green, W.textBox_usb_connected.BackColor);
            // After attach the same write reaches the chip again.
            Set(72, 2);
            Assert.Equal(2, Reg(72));
        }
    }
}
