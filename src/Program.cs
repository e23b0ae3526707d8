/*
 * Runs a Windows Forms tool that sets and reads back the 16-bit registers of an RF chip through a
 * USB control endpoint, using the CyUSB library. Each control handler packs the current values of
 * the static fields into a shadow register (RegNN, where NN is the hex address). It places the
 * address and value as text in textbox_Address and textbox_write_Data, then calls Write_Click,
 * which parses those two textboxes and sends one vendor transfer. Read_DUT_Click walks the
 * registers in a fixed order and pushes each value back into the controls. calc_synth turns the
 * requested output frequency into divider flags, a band select and INT/FRAC/MOD words. With two
 * command-line arguments, Main writes a single register and returns without ever showing the form.
 */
using System;
using System.Windows.Forms;
using CyUSB;
using System.IO;
using System.Drawing;
using ADRF6720;
using System.Linq;

namespace ADRF6720
{
    static class Program
    {
        /// <summary>
        /// Every transfer in this file uses this two-byte buffer and its length. Reads rebuild a
        /// register value as buf[0]*256+buf[1], so the high byte comes first. Writes carry their
        /// data in the endpoint Index rather than in this buffer.
        /// </summary>
        static int buf_len = 2;
	    static byte[] buf = new byte[2];

        /// <summary>
        /// The only form that is run. Every handler reads and writes its controls directly, so it
        /// must exist before any handler or the attach routine runs.
        /// </summary>
        public static Form1 mainform;
        /// <summary>
        /// Created, sized and positioned off to the side in Main, but left hidden.
        /// </summary>
        public static SynthForm synthform;

        /// <summary>
        /// Replaced with a new list on every attach. The attach and remove handlers are subscribed
        /// again on each new list.
        /// </summary>
        public static USBDeviceList usbDevices;
        /// <summary>
        /// Target of every control transfer. Lookup is by the vendor and product pair passed to the
        /// list indexer, with an as-cast, so a match of another type gives null.
        /// </summary>
        public static CyFX2Device myDevice;

        /// <summary>
        /// The int fields from here to VTUNE_DAC_SLOPE hold the field values that handlers pack
        /// into shadow registers. Each handler rebuilds the whole register from all of its fields,
        /// so a field must hold the chip's current value, or a change to a neighbouring field will
        /// write back a stale one. The defaults apply only until a readback or a combobox change
        /// replaces them. DIV_MODE becomes bit 11 of register 0x02.
        /// </summary>
        static int DIV_MODE = 0; //INT/FRAC/MOD mode, 0-normal mode, 1-integer only mode
        /// <summary>
        /// Packed at bit 10 of register 0x20 (times 1024). The CSCALE handler stores 1, 3, 7 or 15
        /// here rather than the combobox index.
        /// </summary>
        static int CSCALE = 1; //charge pump charge capacitor
        static int BLEED = 5; //band select clk divider
        /// <summary>
        /// Packed at bit 6 of register 0x20 by the BLEED handler. Nothing in this class assigns it
        /// after this line, so it stays 0.
        /// </summary>
        static int FSCALE = 0; //switch on charge pump cascode
        static int REF_MUX_SEL = 0; //0-Ref input, 1-chip_rate/2, 2-sqr(chip_rate/2), 3-sqr(tcxo), 4-sqr(chip_rate/4)
        /// <summary>
        /// Bit 3 of register 0x21. REF_MUX_SEL sits at bits 4-6 and REF_SEL at bits 0-2 of the same
        /// register.
        /// </summary>
        static int PFD_Polarity = 1; //0-negative, 1-positive
        static int REF_SEL = 1; //ref_div select
        static int VCO_SEL = 0; //260-400mhz, VCO select, 4-full amplifier bias
        /// <summary>
        /// Bits 6-7 of register 0x22. The range presets set it to 0 or 2 before they pack that
        /// register.
        /// </summary>
        static int LO_DRV_LVL = 2;  //0-haves (miniburns), 1-full, 2-2x, 3-3x
        /// <summary>
        /// Bits 8-11 of register 0x22. VCO_LDO_R4SEL takes bits 12-15, so with the defaults
        /// register 0x22 packs to 3*4096 + 10*256 + 2*64 = 14976.
        /// </summary>
        static int VCO_LDO_R2SEL = 10; //r2 resistor (smaller resistance = better)
        static int VCO_LDO_R4SEL = 3; //r4 resistor (larger resistance = bettern)
        static int BAL_COUT = 0; //adjust cout until REFOUT is centered
        static int BAL_CIN = 0; //adjust cin until REFOUT is centered
        static int MOD_CDAC = 0; //MOD_CAP setting (1.6pF)
        static int MOD_RDAC = 32; //MOD_RES setting (0.005ohms)
        /// <summary>
        /// POLq, POLi, QLO and ILO share register 0x32 at bits 10-11, 8-9, 4-7 and 0-3.
        /// </summary>
        static int POLi = 2; //POLi
	    static int POLq = 1; //POLq
	    static int QLO = 0; //QLO
	    static int ILO = 0; //ILO
        /// <summary>
        /// DCOFFI is the high byte and DCOFFQ the low byte of register 0x33.
        /// </summary>
        static int DCOFFI = 0; //I DCOFFSET
	    static int DCOFFQ = 0; //Q DCOFFSET
        /// <summary>
        /// CLKEDGE (bits 0-1), CPCTRL (bits 2-4) and ABLDLY (bits 5-6) share register 0x40.
        /// </summary>
        static int CLKEDGE = 0; //00-normal, 11-I data re-time disable
        static int CPCTRL = 0; //CCTRL, ABLDLY
        static int ABLDLY = 0; //ABLDLY
        /// <summary>
        /// DITH_EN (bit 3) and DITH_MAG (bits 1-2) go into register 0x42. DITH_VAL is a 17-bit
        /// value: its bit 16 becomes bit 0 of register 0x42 and its low 16 bits become register
        /// 0x43.
        /// </summary>
        static int DITH_EN = 1; //sdm_dither_en
        static int DITH_MAG = 3; //2^4*sdm_dither_mag/2^17*10MHz
        static int DITH_VAL = 0; //dith_val*DITH_MAG*10MHz/2^17
        /// <summary>
        /// Low 7 bits of register 0x45, beside VCO_BAND_SRC (bit 7) and VTUNE_CTRL (bits 8-9).
        /// </summary>
        static int BAND = 32; //BAND, VCO_BAND=BAND+DELBAND
        /// <summary>
        /// Register 0x49 is this offset (bits 0-8) plus VTUNE_DAC_SLOPE times 512 (bits 9-13). With
        /// the defaults that is 180 + 10*512 = 5300.
        /// </summary>
        static int VTUNE_DAC_OFFSET = 180; //add values by 0.025 V
        static int VTUNE_DAC_SLOPE = 10; //
        /// <summary>
        /// calc_synth sets pfd_freq to pll_ref_in * pll_ref_div. The REF_SEL handler only yields 2,
        /// 1, 0.5, 0.25 or 0.125 for the divider, for example 153.6 * 0.25 = 38.4, which matches
        /// the default pfd_freq below.
        /// </summary>
        static double pll_ref_in = 153.6; //scaled REF_IN value in MHz
        static double pll_ref_div = 4; //ref_div factor
        static double pfd_freq = 38.4; //PLL REF input PFD freq in MHz
        static double lo_out_freq = 2000.0; //output frequency in MHz
	    static double vco_freq = 4000.0; //internal vco frequency in MHz
        /// <summary>
        /// calc_synth multiplies this by the prescalar and divider factors and divides by 1000 to
        /// get FVCO_Step. For 25 with no dividers that is 25*2/1000 = 0.05.
        /// </summary>
        static double lo_out_step_size = 25.0; //output frequency resolution in Hz
	    static double lo_out_step_size_mult = 1.0; //step size multiplier
	    static double lo_divide = 1.0; //display/16 for display purposes
	    /// <summary>
	    /// Appears in every INT/FRAC/MOD and frequency formula. Nothing in this class assigns it
	    /// after this line, so it stays 2.0.
	    /// </summary>
	    static double prescalar = 2.0; //prescalar 2 if ADRF6720 in integer mode, 1 if fractional mode
        /// <summary>
        /// Added to the form and tab control sizes in Main, and the two below shift groupBox4. All
        /// four are zero, so the fixed base sizes apply.
        /// </summary>
        static int GUI_offset_x = 0; //size of devairce GUI display in x dim
        static int GUI_offset_y = 0; //size of devairce GUI display in y dim
        static int GUI_offset_yy = 0; //offset of groupbox buttons
        static int GUI_offset_xx = 0; //offset of groupbox buttons


        /// <summary>
        /// Holds the return value of the latest XferData call. It is overwritten by each transfer.
        /// </summary>
        static bool xferdatasuccess;
        static bool usb_connected;
        /// <summary>
        /// Set only from LoadExternalRam in the attach handler, and decides whether the hex-file
        /// status turns green.
        /// </summary>
        static bool loaded;
        public static Image ADRF6720_Image;
        /// <summary>
        /// True while a saved file is being replayed. Handlers that would call calc_synth skip it,
        /// so the replayed INT/FRAC/MOD are not recomputed from the frequency textboxes.
        /// </summary>
        public static bool read_back_file;
        /// <summary>
        /// Decides which group boxes Main shows. Main sets it to "Engineering", and it is passed to
        /// the save and load routines.
        /// </summary>
        static string ChipID; //engineering or customer to start with
        static ushort Address;
        static ushort Data;

        /// <summary>
        /// Each RegNN is the shadow copy of the register at hex address 0xNN (Reg22 is written to
        /// address 34). RegNN_read keeps the last value read from the chip. The two split-out int
        /// fields below mirror bits 7 and 8 of register 0x01.
        /// </summary>
        static int Reg01;
        static int Reg01_read;
        static int LO_DRV1X_EN;
        static int LO_DRV2X_EN;

        static int Reg02;
        static int Reg02_read;
        /// <summary>
        /// Integer part of the divide ratio. Bits 0-10 of register 0x02; bit 11 is DIV_MODE.
        /// </summary>
        static double INT;

        static int Reg03;
        static int Reg03_read;
        /// <summary>
        /// Numerator and denominator of the fractional part. calc_synth computes them, or readback
        /// loads them from registers 0x03 and 0x04. They are doubles so the frequency formulas
        /// divide without truncating.
        /// </summary>
        static double FRAC;

        static int Reg04;
        static int Reg04_read;
        static double MOD;

        static int Reg10;
        static int Reg10_read;
        static double ENOP;

        static int Reg20;
        static int Reg20_read;

        static int Reg21;
        static int Reg21_read;

        static int Reg22;
        static int Reg22_read;
        /// <summary>
        /// Bits 5, 4 and 3 of register 0x22. calc_synth also reads DIV4_EN and DIV8_EN as the
        /// output divider factors (1 + flag each).
        /// </summary>
        static int DRVDIV2_EN;
        static int DIV8_EN;
        static int DIV4_EN;

        static int Reg30;
        static int Reg30_read;

        static int Reg31;
        static int Reg31_read;

        static int Reg32;
        static int Reg32_read;

        static int Reg33;
        static int Reg33_read;
 
        static int Reg40;
        static int Reg40_read;

        static int Reg42;
        static int Reg42_read;

        static int Reg43;
        static int Reg43_read;

        static int Reg44;
        static int Reg44_read;
        /// <summary>
        /// BANDCAL is bit 0 and SDM_DIVD_CLR is bit 1 of register 0x44.
        /// </summary>
        static int SDM_DIVD_CLR;
        static int BANDCAL;

        static int Reg45;
        static int Reg45_read;
        static int VTUNE_CTRL;
        static int VCO_BAND_SRC;

        static int Reg46;
        static int Reg46_read;
        static int VCO_BAND;
        static int VCO_CNTR_DONE;

        static int Reg47;
        static int Reg47_read;

        static int Reg48;
        static int Reg48_read;

        static int Reg49;
        static int Reg49_read;

        static int Reg60;
        static int Reg60_read;
        static int SCAN_EN;


        static double PLL_INT;
        static double FVCO_Step; //output frequency resolution in Hz
        /// <summary>
        /// Copy of the command-line arguments. The attach handler reads it to decide whether to
        /// load firmware.
        /// </summary>
        static string[] arggs;
        static bool script_enabled;

        [STAThread]
        static void Main(string[] args)
        {
            // Must be assigned before the direct attach call below, because that handler
            // dereferences arggs and would throw on null.
            arggs = args;
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // The forms are built before any USB work because the attach handler writes its status
            // into mainform textboxes.
            mainform = new Form1();
            synthform = new SynthForm();

            synthform.Visible = false;
            synthform.Height = 300;
            synthform.Width = 600;
            synthform.Top = 700;
            synthform.Left = 1000;

            loaded = false;
            usb_connected = false;

            Reg01 = 0;

            ChipID = "Engineering";

            // Event hooks run the same attach and remove routines that Main calls directly.
            usbDevices = new USBDeviceList(CyConst.DEVICES_CYUSB);
            usbDevices.DeviceAttached += new EventHandler(usbDevices_DeviceAttached);
            usbDevices.DeviceRemoved += new EventHandler(usbDevices_DeviceRemoved);

            myDevice = usbDevices[0x0456, 0x7050] as CyFX2Device;
         
            mainform.textBox_hex_file_loaded.Text = ".hex file not loaded";
            mainform.textBox_hex_file_loaded.BackColor = Color.Red;

            mainform.textbox_write_Data.Text = "0";
            mainform.textBox_read_data.Text = "0";

            // A null device leaves usb_connected false. Write_Click and both read routines then
            // return without doing anything, so the GUI still opens but sends nothing.
            if (myDevice == null)
            {
                mainform.textBox_usb_connected.Text = "No FX2 USB device found";
                mainform.textBox_usb_connected.BackColor = Color.Red;
            }
            else
            {
                // Runs the hot-plug path by hand: it marks the device connected, rebuilds the
                // list, loads firmware when the arguments allow, and sets the endpoint's request
                // fields.
                usbDevices_DeviceAttached(null, null);
            }

            // Load an image file to be displayed at runtime.
            ADRF6720_Image = Image.FromFile("ADRF6720_BlockDiagram5.jpg");
            // Image.FromFile resolves the file name against the working directory and throws if
            // the file is missing, which ends Main before the form is shown.
            mainform.tabPage2.BackgroundImage = ADRF6720_Image;

            // Attach event handlers to objects on the main form.
            mainform.button_ClearWrite.Click += new EventHandler(button_ClearWrite_Click);

            // The wiring below only subscribes handlers. Setting a checkbox's Checked in code does
            // not raise Click, so code that changes those boxes calls the matching handler itself.
            mainform.button_read_txt.Click += new EventHandler(button_read_txt_Click);
            mainform.button_write_txt.Click += new EventHandler(button_write_txt_Click);

            mainform.button_software_reset.Click += new EventHandler(button_software_reset_Click);
            mainform.EnableAll.Click += new EventHandler(EnableAll_Click);
            mainform.Disable_All.Click += new EventHandler(Disable_All_Click);
    
            // Bits 1-8 and 10 of register 0x01 get captions here. Bit 9 has no checkbox; readback
            // shows it through comboBox_QUAD_DIV_EN instead.
            mainform.checkbox_reg01_b1.Text = "VCO_LDO_EN";
            mainform.checkbox_reg01_b2.Text = "CP_EN";
            mainform.checkbox_reg01_b3.Text = "DIV_EN";
            mainform.checkbox_reg01_b4.Text = "VCO_EN";
            mainform.checkbox_reg01_b5.Text = "REF_BUF_EN";
            mainform.checkbox_reg01_b6.Text = "VCO_MUX_EN";
            mainform.checkbox_reg01_b7.Text = "LO_DRV1X_EN";
            mainform.checkbox_reg01_b8.Text = "LO_DRV2X_EN";
            mainform.checkbox_reg01_b10.Text = "MOD_EN";
            mainform.checkbox_reg01_b0.Click += new System.EventHandler(checkbox_reg01_b0_Click);
            mainform.checkbox_reg01_b1.Click += new System.EventHandler(checkbox_reg01_b1_Click);
            mainform.checkbox_reg01_b2.Click += new System.EventHandler(checkbox_reg01_b2_Click);
            mainform.checkbox_reg01_b3.Click += new System.EventHandler(checkbox_reg01_b3_Click);
            mainform.checkbox_reg01_b4.Click += new System.EventHandler(checkbox_reg01_b4_Click);
            mainform.checkbox_reg01_b5.Click += new System.EventHandler(checkbox_reg01_b5_Click);
            mainform.checkbox_reg01_b6.Click += new System.EventHandler(checkbox_reg01_b6_Click);
            mainform.checkbox_reg01_b7.Click += new System.EventHandler(checkbox_reg01_b7_Click);
            mainform.checkbox_reg01_b8.Click += new System.EventHandler(checkbox_reg01_b8_Click);
            mainform.checkbox_reg01_b10.Click += new System.EventHandler(checkbox_reg01_b10_Click);
            // The only control hooked through SelectedIndexChanged. Read_DUT_Click unhooks exactly
            // this handler while it sets the index.
            mainform.comboBox_QUAD_DIV_EN.SelectedIndexChanged += new System.EventHandler(comboBox_QUAD_DIV_EN_Click);



            mainform.combobox_div_mode.SelectedValueChanged += new System.EventHandler(DIV_MODE_SelectedValueChanged);


            // These textboxes apply their value only when Return is pressed, which avoids
            // recalculating on every keystroke.
            mainform.textBox_lo_out_freq.KeyDown += new System.Windows.Forms.KeyEventHandler(textBox_lo_out_freq_KeyDown);
            mainform.textBox_step_size.KeyDown += new System.Windows.Forms.KeyEventHandler(textBox_step_size_KeyDown);
            mainform.textBox_step_size_mult.KeyDown += new System.Windows.Forms.KeyEventHandler(textBox_step_size_mult_KeyDown);
            mainform.textBox_ref_in.KeyDown += new System.Windows.Forms.KeyEventHandler(textBox_ref_in_KeyDown);

            mainform.checkbox_reg10_b01.Click += new System.EventHandler(checkbox_reg10_b01_Click);
            mainform.checkbox_reg10_b02.Click += new System.EventHandler(checkbox_reg10_b02_Click);  
            mainform.checkbox_reg10_b03.Click += new System.EventHandler(checkbox_reg10_b03_Click);
            mainform.checkbox_reg10_b04.Click += new System.EventHandler(checkbox_reg10_b04_Click);
            mainform.checkbox_reg10_b05.Click += new System.EventHandler(checkbox_reg10_b05_Click);
            mainform.checkbox_reg10_b06.Click += new System.EventHandler(checkbox_reg10_b06_Click);
            mainform.checkbox_reg10_b07.Click += new System.EventHandler(checkbox_reg10_b07_Click);
            mainform.checkbox_reg10_b08.Click += new System.EventHandler(checkbox_reg10_b08_Click);
            mainform.checkbox_reg10_b09.Click += new System.EventHandler(checkbox_reg10_b09_Click);
            mainform.checkbox_reg10_b10.Click += new System.EventHandler(checkbox_reg10_b10_Click);

            // Assigning SelectedIndex in code also raises these SelectedValueChanged handlers. A
            // readback that sets a combobox therefore also repacks and rewrites that combobox's
            // register from the fields.
            mainform.combobox_cscale.SelectedValueChanged += new System.EventHandler(CSCALE_SelectedValueChanged);
            mainform.combobox_bleed.SelectedValueChanged += new System.EventHandler(BLEED_SelectedValueChanged);
            mainform.combobox_ref_mux_sel.SelectedValueChanged += new System.EventHandler(REF_MUX_SEL_SelectedValueChanged);
            mainform.combobox_PFD_Polarity.SelectedValueChanged += new System.EventHandler(PFD_Polarity_SelectedValueChanged);
            mainform.combobox_ref_div_sel.SelectedValueChanged += new System.EventHandler(REF_SEL_SelectedValueChanged);
            mainform.combobox_vco_sel.SelectedValueChanged += new System.EventHandler(combobox_VCO_SEL_SelectedValueChanged);
            mainform.checkbox_DIV4_EN.Click += new System.EventHandler(checkbox_DIV4_EN_Click);
            mainform.checkbox_DIV8_EN.Click += new System.EventHandler(checkbox_DIV8_EN_Click);
            mainform.checkbox_DRVDIV2_EN.Click += new System.EventHandler(checkbox_DRVDIV2_EN_Click);
            mainform.combobox_LO_DRV_LVL.SelectedValueChanged += new System.EventHandler(combobox_LO_DRV_LVL_SelectedValueChanged);
            mainform.combobox_VCO_LDO_R2SEL.SelectedValueChanged += new System.EventHandler(combobox_VCO_LDO_R2SEL_SelectedValueChanged);
            mainform.combobox_VCO_LDO_R4SEL.SelectedValueChanged += new System.EventHandler(combobox_VCO_LDO_R4SEL_SelectedValueChanged);

            mainform.combobox_bal_cin_1.SelectedValueChanged += new System.EventHandler(BAL_CIN_1_SelectedValueChanged);
            mainform.combobox_bal_cout_1.SelectedValueChanged += new System.EventHandler(BAL_COUT_1_SelectedValueChanged);
            mainform.combobox_MOD_CDAC.SelectedValueChanged += new System.EventHandler(MOD_CDAC_SelectedValueChanged);
            mainform.combobox_MOD_RDAC.SelectedValueChanged += new System.EventHandler(MOD_RDAC_SelectedValueChanged);
            mainform.combobox_ILO.SelectedValueChanged += new System.EventHandler(combobox_ILO_SelectedValueChanged);
            mainform.combobox_QLO.SelectedValueChanged += new System.EventHandler(combobox_QLO_SelectedValueChanged);
            mainform.combobox_POLi.SelectedValueChanged += new System.EventHandler(combobox_POLi_SelectedValueChanged);
            mainform.combobox_POLq.SelectedValueChanged += new System.EventHandler(combobox_POLq_SelectedValueChanged);
            mainform.combobox_DCOFFQ.SelectedValueChanged += new System.EventHandler(combobox_DCOFFQ_SelectedValueChanged);
            mainform.combobox_DCOFFI.SelectedValueChanged += new System.EventHandler(combobox_DCOFFI_SelectedValueChanged);
            mainform.combobox_clk_edge.SelectedValueChanged += new System.EventHandler(CLK_EDGE_SelectedValueChanged);
            mainform.combobox_cpctrl.SelectedValueChanged += new System.EventHandler(CPCTRL_SelectedValueChanged);
            mainform.combobox_abldly.SelectedValueChanged += new System.EventHandler(ABLDLY_SelectedValueChanged);
            mainform.combobox_dith_en.SelectedValueChanged += new System.EventHandler(DITH_EN_SelectedValueChanged);
            mainform.combobox_dith_mag.SelectedValueChanged += new System.EventHandler(DITH_MAG_SelectedValueChanged);
            mainform.combobox_dith_val.SelectedValueChanged += new System.EventHandler(DITH_VAL_SelectedValueChanged);
            mainform.combobox_sdm_divd_clr.SelectedValueChanged += new System.EventHandler(SDM_DIVD_CLR_SelectedValueChanged);
            mainform.combobox_BANDCAL.SelectedValueChanged += new System.EventHandler(BANDCAL_SelectedValueChanged);
            mainform.combobox_VCO_BAND_SRC.SelectedValueChanged += new System.EventHandler(VCO_BAND_SRC_SelectedValueChanged);
            mainform.combobox_VTUNE_CTRL.SelectedValueChanged += new System.EventHandler(combobox_VTUNE_CTRL_SelectedValueChanged);
            mainform.combobox_BAND.SelectedValueChanged += new System.EventHandler(comboBox_BAND_SelectedValueChanged);
            mainform.comboBox_VTUNE_DAC_OFFSET.SelectedValueChanged += new System.EventHandler(comboBox_VTUNE_DAC_OFFSET_SelectedValueChanged);
            mainform.comboBox_VTUNE_DAC_SLOPE.SelectedValueChanged += new System.EventHandler(comboBox_VTUNE_DAC_SLOPE_SelectedValueChanged);
            mainform.combobox_SCAN_EN.SelectedValueChanged += new System.EventHandler(SCAN_EN_SelectedValueChanged);
            mainform.textbox_Address.KeyDown += new System.Windows.Forms.KeyEventHandler(Address_KeyDown);
            mainform.textbox_write_Data.KeyDown += new System.Windows.Forms.KeyEventHandler(Data_KeyDown);
            mainform.button_write.Click += new EventHandler(Write_Click);
            mainform.button_read_dut.Click += new EventHandler(Read_DUT_reg_Click);
            mainform.button_dut_to_gui.Click += new EventHandler(button_dut_to_gui_Click);
            mainform.button_inc.Click += new EventHandler(button_inc_Click);
            mainform.button_dec.Click += new EventHandler(button_dec_Click);
            
            // Fixed base sizes plus the offsets, which are all zero.
            mainform.Width = 1250 + GUI_offset_x;
            mainform.Height = 850 + GUI_offset_y;
            mainform.tabControl1.Width = 1200 + GUI_offset_x;
            mainform.tabControl1.Height = 770 + GUI_offset_y;
            mainform.groupBox4.Width = mainform.groupBox4.Width + GUI_offset_xx;
            mainform.groupBox4.Top = mainform.groupBox4.Top + GUI_offset_yy; 

                // Any ChipID other than the two listed leaves both group boxes as the designer set
                // them.
                switch (ChipID)
                {
                    case "Engineering":
                        mainform.groupBox2.Visible = true;
                        mainform.groupBox1.Visible = true;
                        break;
                    case "Customer":
                        mainform.groupBox2.Visible = false;
                        mainform.groupBox1.Visible = false;
                        break;
               }
            

            // Run application with no command line arguements.
            if (args.Length == 0)
            {
                // With no arguments the chip's registers fill the controls before the message loop
                // starts. If nothing is connected, the readback does nothing and the defaults
                // remain.
                button_dut_to_gui_Click(null, null);
                Application.Run(mainform);
            }
            else if (args.Length == 2)
            {
                // The two-argument form writes one register without the message loop, so the
                // program exits after that single transfer. A single argument reaches neither
                // branch and also exits; only the attach handler looks at it.
                string address_string="0";
                int data_int=0;

                // The first argument is the register's hex address written without a prefix,
                // converted here to decimal text, for example "22" becomes "34". Any unlisted name
                // falls to the default address.
                switch (args[0])
                {
                    case "0": address_string = "0"; break;
                    case "1": address_string = "1"; break;
                    case "2": address_string = "2"; break;
                    case "3": address_string = "3"; break;
                    case "4": address_string = "4"; break;

                    case "10": address_string = "16"; break;
                    case "11": address_string = "17"; break;

                    case "20": address_string = "32"; break;
                    case "21": address_string = "33"; break;
                    case "22": address_string = "34"; break;
                    case "23": address_string = "35"; break;

                    case "30": address_string = "48"; break;
                    case "31": address_string = "49"; break;

                    case "40": address_string = "64"; break;
                    case "42": address_string = "66"; break;
                    case "43": address_string = "67"; break;
                    case "44": address_string = "68"; break;
                    case "45": address_string = "69"; break;

                    case "50": address_string = "80"; break;
                    case "51": address_string = "81"; break;
                    case "52": address_string = "82"; break;

                    case "60": address_string = "96"; break;

                    default: address_string = "100"; break;
                }

                // The second argument is read as 16 binary digits, most significant first:
                // character 0 weighs 32768 and character 15 weighs 1. Any character other than "1"
                // counts as 0. A string shorter than 16 characters makes Substring throw. For
                // example, "0000010000000001" gives 1024 + 1 = 1025.
                if (args[1].Substring(15, 1).CompareTo("1") == 0) data_int = data_int + 1;
                if (args[1].Substring(14, 1).CompareTo("1") == 0) data_int = data_int + 2;
                if (args[1].Substring(13, 1).CompareTo("1") == 0) data_int = data_int + 4;
                if (args[1].Substring(12, 1).CompareTo("1") == 0) data_int = data_int + 8;

                if (args[1].Substring(11, 1).CompareTo("1") == 0) data_int = data_int + 16;
                if (args[1].Substring(10, 1).CompareTo("1") == 0) data_int = data_int + 32;
                if (args[1].Substring(9, 1).CompareTo("1") == 0) data_int = data_int + 64;
                if (args[1].Substring(8, 1).CompareTo("1") == 0) data_int = data_int + 128;

                if (args[1].Substring(7, 1).CompareTo("1") == 0) data_int = data_int + 256;
                if (args[1].Substring(6, 1).CompareTo("1") == 0) data_int = data_int + 512;
                if (args[1].Substring(5, 1).CompareTo("1") == 0) data_int = data_int + 1024;
                if (args[1].Substring(4, 1).CompareTo("1") == 0) data_int = data_int + 2048;

                if (args[1].Substring(3, 1).CompareTo("1") == 0) data_int = data_int + 4096;
                if (args[1].Substring(2, 1).CompareTo("1") == 0) data_int = data_int + 8192;
                if (args[1].Substring(1, 1).CompareTo("1") == 0) data_int = data_int + 16384;
                if (args[1].Substring(0, 1).CompareTo("1") == 0) data_int = data_int + 32768;


                // Write_Click takes its address and data only from these two textboxes, so they
                // are filled immediately before the call.
                mainform.textbox_Address.Text = address_string;
                mainform.textbox_write_Data.Text = String.Format("{0}", data_int);
                Write_Click(null, null);  //call the button click write routine
   
                
            }
          
        }

        /// <summary>
        /// Applies a preset for the range chosen in the combobox. Each branch sets checkboxes,
        /// loads Reg01 and Reg22 with starting values, adds bits from the current fields, and then
        /// falls through to the shared writes of register 1 and then register 34 at the end. Index
        /// 3, and any other index including -1, takes the final else branch.
        /// </summary>
        private static void comboBox_QUAD_DIV_EN_Click(object sender, EventArgs e)
        {
            if (mainform.comboBox_QUAD_DIV_EN.SelectedIndex == 1) //50-72mhz
            {

                mainform.checkbox_reg01_b8.Checked = false; //no Lo_DRV of 9/18 dbm
                mainform.checkbox_reg01_b7.Checked = false; //no Lo_DRV of 3/12 dbm
                mainform.checkbox_reg01_b6.Checked = true;
                mainform.checkbox_reg01_b5.Checked = true;
                mainform.checkbox_reg01_b4.Checked = true;
                mainform.checkbox_reg01_b3.Checked = true;
                mainform.checkbox_reg01_b2.Checked = true;
                mainform.checkbox_reg01_b1.Checked = true;
                mainform.checkbox_reg01_b0.Checked = true;
                mainform.checkbox_DRVDIV2_EN.Checked = false; //no LO_DRV div2
                // Fixed starting values. The ORs below only add bits on top of them.
                Reg01 = 1598;
                Reg22 = 41472;

                // The LO driver flags are cleared first, so the checkbox tests below decide which
                // of bits 7 and 8 are set.
                LO_DRV1X_EN = 0;
                LO_DRV2X_EN = 0;
                LO_DRV_LVL = 0;

                if (mainform.checkbox_reg01_b7.Checked) { checkbox_reg01_b7_Click(null, null); LO_DRV1X_EN = 1; LO_DRV_LVL = 2; }
                if (mainform.checkbox_reg01_b8.Checked) { checkbox_reg01_b8_Click(null, null); LO_DRV2X_EN = 1; LO_DRV_LVL = 2; }
                // Adds bit 10 (1024) plus bit 8 for LO_DRV2X_EN and bit 7 for LO_DRV1X_EN. With
                // both flags 0 only bit 10 can change.
                Reg01 = Reg01 | (1024 + 256 * LO_DRV2X_EN + 128 * LO_DRV1X_EN);
                // Uses the current DRVDIV2_EN, DIV8_EN, DIV4_EN and VCO_SEL fields, which this
                // branch does not reset, so they carry over from earlier handlers or readback.
                Reg22 = Reg22 | (64 * LO_DRV_LVL + 32 * DRVDIV2_EN + 16 * DIV8_EN + 8 * DIV4_EN + VCO_SEL);
            }

            else if (mainform.comboBox_QUAD_DIV_EN.SelectedIndex == 0) //700-1100mhz
            {

                // This range clears the enable boxes of bits 0-6 and 8 but leaves b7 and b10 as
                // they are. Reg01 restarts at 1024, which is bit 10.
                mainform.checkbox_reg01_b8.Checked = false;
                mainform.checkbox_reg01_b6.Checked = false;
                mainform.checkbox_reg01_b5.Checked = false;
                mainform.checkbox_reg01_b4.Checked = false;
                mainform.checkbox_reg01_b3.Checked = false;
                mainform.checkbox_reg01_b2.Checked = false;
                mainform.checkbox_reg01_b1.Checked = false;
                mainform.checkbox_reg01_b0.Checked = false;
                mainform.checkbox_DRVDIV2_EN.Checked = false;
                Reg01 = 1024; //MODEN bit alwasy high
             
                LO_DRV1X_EN = 0;
                LO_DRV2X_EN = 0;
                LO_DRV_LVL = 0;

                if (mainform.checkbox_reg01_b7.Checked) { checkbox_reg01_b7_Click(null, null); LO_DRV1X_EN = 1; LO_DRV_LVL = 2; }
                //this will automatically remove LO_DRV2x since its mutually exclusive
                if (mainform.checkbox_reg01_b8.Checked) { mainform.checkbox_reg01_b8.Checked = false; LO_DRV2X_EN = 0; LO_DRV_LVL = 2; }
                Reg01 = Reg01 | (1024 + 256 * LO_DRV2X_EN + 128 * LO_DRV1X_EN);

                // Each combobox is set and its handler called by hand, and each of those handlers
                // writes register 0x22 on its own. The VCO_SEL handler also runs calc_synth when
                // no file is being replayed. The assignments that follow then overwrite VCO_SEL
                // and Reg22, so the final write at the end of this method sends only the
                // LO_DRV_LVL bits.
                mainform.combobox_vco_sel.SelectedIndex = 4;
                combobox_VCO_SEL_SelectedValueChanged(null, null);
                mainform.combobox_VCO_LDO_R4SEL.SelectedIndex = 0;
                combobox_VCO_LDO_R4SEL_SelectedValueChanged(null, null);
                mainform.combobox_VCO_LDO_R2SEL.SelectedIndex = 0;
                combobox_VCO_LDO_R2SEL_SelectedValueChanged(null, null);

                VCO_SEL = 0;
                Reg22 = 0;
                Reg22 = Reg22 | 64 * LO_DRV_LVL;
            }
            else if (mainform.comboBox_QUAD_DIV_EN.SelectedIndex == 2) //25-37mhz
            {
                // Same preset as index 1, except all three divider checkboxes and flags are
                // cleared. That makes the DIV terms zero in the OR below.
                mainform.checkbox_reg01_b8.Checked = false;
                mainform.checkbox_reg01_b7.Checked = false;
                mainform.checkbox_reg01_b6.Checked = true;
                mainform.checkbox_reg01_b5.Checked = true;
                mainform.checkbox_reg01_b4.Checked = true;
                mainform.checkbox_reg01_b3.Checked = true;
                mainform.checkbox_reg01_b2.Checked = true;
                mainform.checkbox_reg01_b1.Checked = true;
                mainform.checkbox_reg01_b0.Checked = true;
                mainform.checkbox_DIV4_EN.Checked = false;
                mainform.checkbox_DIV8_EN.Checked = false;
                mainform.checkbox_DRVDIV2_EN.Checked = false;
                Reg01 = 3134; //DIV2_EN = 1, MODEN = 1
                Reg22 = 41472; //BIAS MODE = 0, ald er dee/fff/7707
                LO_DRV_LVL = 0;
                DRVDIV2_EN = 0;
                DIV8_EN = 0;
                DIV4_EN = 0;

                // When this branch runs, Reg01 and LO_DRV_LVL take fixed values and Reg22 gains
                // the drive-level and VCO_SEL bits. Otherwise only VCO_SEL is added.
                if (mainform.checkbox_reg01_b7.Checked) { checkbox_reg01_b7_Click(null, null); Reg01 = 3262; LO_DRV_LVL = 2; Reg22 = Reg22 | (64 * LO_DRV_LVL + VCO_SEL); }
                else { Reg22 = Reg22 | VCO_SEL;}
            }
            else
            {

                // Clears every enable and divider box before building the preset for this range.
                mainform.checkbox_reg01_b8.Checked = false;
                mainform.checkbox_reg01_b7.Checked = false;
                mainform.checkbox_reg01_b6.Checked = false;
                mainform.checkbox_reg01_b5.Checked = false;
                mainform.checkbox_reg01_b4.Checked = false;
                mainform.checkbox_reg01_b3.Checked = false;
                mainform.checkbox_reg01_b2.Checked = false;
                mainform.checkbox_reg01_b1.Checked = false;
                mainform.checkbox_reg01_b0.Checked = false;
                mainform.checkbox_DIV4_EN.Checked = false;
                mainform.checkbox_DIV8_EN.Checked = false;
                mainform.checkbox_DRVDIV2_EN.Checked = false;
                Reg01 = 1552; //DIV2_EN = 1 MODEN = 1 LODRV = 3/8
                
               LO_DRV1X_EN = 0;
               LO_DRV2X_EN = 0;
               LO_DRV_LVL = 0;

               if (mainform.checkbox_reg01_b7.Checked) { checkbox_reg01_b7_Click(null, null); LO_DRV1X_EN = 1; LO_DRV_LVL = 2; }
               if (mainform.checkbox_reg01_b8.Checked) { checkbox_reg01_b8_Click(null, null); LO_DRV2X_EN = 1; LO_DRV_LVL = 2; }

               Reg01 = Reg01 | (1024 + 256 * LO_DRV2X_EN + 128 * LO_DRV1X_EN);

                // As in the index-0 branch, the combobox handlers write register 0x22 as they are
                // called. The fields assigned below then decide the value written last.
                mainform.combobox_vco_sel.SelectedIndex = 4;
                combobox_VCO_SEL_SelectedValueChanged(null, null);
                mainform.combobox_VCO_LDO_R4SEL.SelectedIndex = 0;
                combobox_VCO_LDO_R4SEL_SelectedValueChanged(null, null);
                mainform.combobox_VCO_LDO_R2SEL.SelectedIndex = 0;
                combobox_VCO_LDO_R2SEL_SelectedValueChanged(null, null);

               // VCO_SEL 4 matches the combobox index just set, and it makes calc_synth take its
               // bypass branch, where the divider flags are not changed from the frequency.
               VCO_SEL = 4;
               Reg22 = 0;
               DRVDIV2_EN = 0;
               DIV4_EN = 0;
               DIV8_EN = 0;

                if (mainform.checkbox_DRVDIV2_EN.Checked)
                 { checkbox_DRVDIV2_EN_Click(null, null); DRVDIV2_EN = 1; }

                 // Register 0x22 is sent here and again by the shared tail with the same value.
                 Reg22 = Reg22 | (64 * LO_DRV_LVL + 32 * DRVDIV2_EN + VCO_SEL);

                mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
                 Write_Click(null, null);  //call the button click write routine
            
            }

          
            // Shared tail for every branch: register 1 first, then register 34, each staged in the
            // textboxes right before its Write_Click.
            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine

            mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
            Write_Click(null, null);  //call the button click write routine

         }

        /// <summary>
        /// DCOFFI is the high byte and the current DCOFFQ the low byte. For example, I = 3 and Q =
        /// 5 give 3*256 + 5 = 773, sent to address 51 (0x33).
        /// </summary>
        private static void combobox_DCOFFI_SelectedValueChanged(object sender, EventArgs e)
        {
           
            DCOFFI = mainform.combobox_DCOFFI.SelectedIndex;
            Reg33 = DCOFFI * 256 + DCOFFQ;

            mainform.textbox_Address.Text = "51"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg33);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void combobox_DCOFFQ_SelectedValueChanged(object sender, EventArgs e)
        {
            
            // Same packing as the DCOFFI handler, so each handler needs the other offset field to
            // be current.
            DCOFFQ = mainform.combobox_DCOFFQ.SelectedIndex;
            Reg33 = DCOFFI * 256 + DCOFFQ;

            mainform.textbox_Address.Text = "51"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg33);
            Write_Click(null, null);  //call the button click write routine

        }

        /// <summary>
        /// All four fields of register 0x32 are repacked on any change. With the defaults (POLq 1,
        /// POLi 2, QLO 0, ILO 0) the value is 1024 + 512 = 1536, sent to address 50.
        /// </summary>
        private static void combobox_POLq_SelectedValueChanged(object sender, EventArgs e)
        {
            
            POLq = mainform.combobox_POLq.SelectedIndex;
            Reg32 = POLq * 1024 + POLi * 256 + QLO * 16 + ILO;

            mainform.textbox_Address.Text = "50"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg32);
            Write_Click(null, null);  //call the button click write routine
    
        }

        private static void combobox_POLi_SelectedValueChanged(object sender, EventArgs e)
        {
           
            POLi = mainform.combobox_POLi.SelectedIndex;
            Reg32 = POLq * 1024 + POLi * 256 + QLO * 16 + ILO;

            mainform.textbox_Address.Text = "50"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg32);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void combobox_QLO_SelectedValueChanged(object sender, EventArgs e)
        {
            
            QLO = mainform.combobox_QLO.SelectedIndex;
            Reg32 = POLq * 1024 + POLi * 256 + QLO * 16 + ILO;

            mainform.textbox_Address.Text = "50"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg32);
            Write_Click(null, null);  //call the button click write routine
 
        }

        private static void combobox_ILO_SelectedValueChanged(object sender, EventArgs e)
        {

            ILO = mainform.combobox_ILO.SelectedIndex;
            Reg32 = POLq * 1024 + POLi * 256 + QLO * 16 + ILO;

            mainform.textbox_Address.Text = "50"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg32);
            Write_Click(null, null);  //call the button click write routine
        }


        /// <summary>
        /// Repacks all of register 0x22 with R4SEL at bits 12-15, R2SEL at bits 8-11, LO_DRV_LVL at
        /// bits 6-7, DRVDIV2 at bit 5, DIV8 at bit 4, DIV4 at bit 3 and VCO_SEL at bits 0-2. With
        /// the defaults that is 14976. calc_synth then recomputes the synthesizer words unless a
        /// file is being replayed.
        /// </summary>
        private static void combobox_VCO_SEL_SelectedValueChanged(object sender, EventArgs e)
        {
               
               
                VCO_SEL = mainform.combobox_vco_sel.SelectedIndex;
                Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
               
            mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
            Write_Click(null, null);  //call the button click write routine

            if (read_back_file == false) calc_synth();

        }

        /// <summary>
        /// A manual divider change is written and then passed to calc_synth. Unless VCO_SEL is 4,
        /// calc_synth picks DIV4_EN and DIV8_EN from the output frequency whenever that frequency
        /// lies in one of its three bands, so the manual choice may be replaced at once.
        /// </summary>
        private static void checkbox_DIV4_EN_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_DIV4_EN.Checked) { DIV4_EN = 1; } else { DIV4_EN = 0; } ;

            {
                Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
            }

            mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
            Write_Click(null, null);  //call the button click write routine

            if (read_back_file == false) calc_synth();

        }

        /// <summary>
        /// Same flow as the DIV4 handler, for bit 4.
        /// </summary>
        private static void checkbox_DIV8_EN_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_DIV8_EN.Checked) { DIV8_EN = 1; } else { DIV8_EN = 0; } ;

            {
                Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
            }

            mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
            Write_Click(null, null);  //call the button click write routine

            if (read_back_file == false) calc_synth();

        }

        /// <summary>
        /// Changes only the R4SEL field and rewrites register 0x22. Unlike the VCO_SEL and divider
        /// handlers, it does not call calc_synth.
        /// </summary>
        private static void combobox_VCO_LDO_R4SEL_SelectedValueChanged(object sender, EventArgs e)
        {

     
                VCO_LDO_R4SEL = mainform.combobox_VCO_LDO_R4SEL.SelectedIndex;
                Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
               
            mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void combobox_VCO_LDO_R2SEL_SelectedValueChanged(object sender, EventArgs e)
        {

                VCO_LDO_R2SEL = mainform.combobox_VCO_LDO_R2SEL.SelectedIndex;
                Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;

            mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
            Write_Click(null, null);  //call the button click write routine

        }

        /// <summary>
        /// Rewrites register 0x22 with the new drive level in bits 6-7. The frequency words are
        /// left alone.
        /// </summary>
        private static void combobox_LO_DRV_LVL_SelectedValueChanged(object sender, EventArgs e)
        {
           
                LO_DRV_LVL = mainform.combobox_LO_DRV_LVL.SelectedIndex;
                Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
              
            mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
            Write_Click(null, null);  //call the button click write routine
        }

        /// <summary>
        /// Bit 5 of register 0x22. calc_synth does not read this flag, so it is not called here.
        /// </summary>
        private static void checkbox_DRVDIV2_EN_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_DRVDIV2_EN.Checked) { DRVDIV2_EN = 1; } else { DRVDIV2_EN = 0; } ;

            {
                Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
            }

            mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
            Write_Click(null, null);  //call the button click write routine
        }

        /// <summary>
        /// The "DUT to GUI" button runs the full readback.
        /// </summary>
        private static void button_dut_to_gui_Click(object sender, EventArgs e)
        {
            Read_DUT_Click(null, null);  //call the button click write routine
        }
        /// <summary>
        /// Saves a file built from a fresh readback, not from the shadow fields.
        /// </summary>
        private static void button_write_txt_Click(object sender, EventArgs e)
        {
            save_device_states(ChipID);
        }

       

        private static void button_read_txt_Click(object sender, EventArgs e)
        {
            // The flag stays true for the whole replay, including the readback the loader runs at
            // its end, so handlers raised by that readback do not call calc_synth.
            read_back_file = true;
            load_device_states(ChipID);
            read_back_file = false;
        }

        /// <summary>
        /// Double.Parse follows the current culture and throws on text it cannot read. The new
        /// reference only takes effect through calc_synth's pfd_freq = pll_ref_in * pll_ref_div.
        /// </summary>
        private static void textBox_ref_in_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            if (e.KeyCode == Keys.Return)
            {
                pll_ref_in = Double.Parse(mainform.textBox_ref_in.Text); //value in MHz
                if (read_back_file == false) calc_synth();
            }
        }

        /// <summary>
        /// Moves the output frequency down one step and reprograms the chip. The multiplier is
        /// parsed from its textbox here, not taken from lo_out_step_size_mult. In mode 0 the step
        /// is multiplier * lo_out_step_size / 1000, so 2000 becomes 2000 - 1*25/1000 = 1999.975. In
        /// integer mode the multiplier itself is the step, so 2000 becomes 1999.
        /// </summary>
        private static void button_dec_Click(object sender, EventArgs e)
        {
            //This section handles the manual button inc/dec
            double N_lo_out_step_size_mult = Double.Parse(mainform.textBox_step_size_mult.Text);

            if (DIV_MODE == 0)
            {
                lo_out_freq = lo_out_freq - N_lo_out_step_size_mult * lo_out_step_size / 1000;
            }
            else
            {
                lo_out_freq = lo_out_freq - N_lo_out_step_size_mult;
            }
            // Runs even while a file is being replayed, because this path does not check
            // read_back_file.
            calc_synth();
        }

        /// <summary>
        /// Mirror of button_dec_Click: mode 0 adds multiplier*step/1000 (2000 becomes 2000.025 with
        /// the defaults), other modes add the multiplier.
        /// </summary>
        private static void button_inc_Click(object sender, EventArgs e)
        {
            //This section handles the manual button inc/dec
            double N_lo_out_step_size_mult = Double.Parse(mainform.textBox_step_size_mult.Text);

            if (DIV_MODE == 0)
            {
                lo_out_freq = lo_out_freq + N_lo_out_step_size_mult * lo_out_step_size / 1000;
            }
            else
            {
                lo_out_freq = lo_out_freq + N_lo_out_step_size_mult;
            }
            calc_synth();
        }

        private static void textBox_step_size_mult_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

            if (e.KeyCode == Keys.Return)
            {
                // Stored so calc_synth can show it again. The inc and dec buttons parse the
                // textbox themselves.
                lo_out_step_size_mult = Double.Parse(mainform.textBox_step_size_mult.Text); //value in Hz
                if (read_back_file == false) calc_synth();
            }
        }


        private static void textBox_step_size_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
         
            if (e.KeyCode == Keys.Return)
            {
                // calc_synth uses the new step to derive FVCO_Step and from that MOD.
                lo_out_step_size = Double.Parse(mainform.textBox_step_size.Text); //value in Hz
                if (read_back_file == false) calc_synth();
            }
       }

        private static void textBox_lo_out_freq_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
           
            if (e.KeyCode == Keys.Return)
            {
                // The new target frequency drives calc_synth's divider choice, band choice and
                // INT/FRAC/MOD.
                lo_out_freq = Double.Parse(mainform.textBox_lo_out_freq.Text); //value in MHz
                if (read_back_file == false) calc_synth();
            }
            
        }

        /// <summary>
        /// Writes 0 to address 0, the same address the command-line name "0" maps to.
        /// </summary>
        private static void button_software_reset_Click(object sender, EventArgs e)
        {
            mainform.textbox_Address.Text = "0";
            mainform.textbox_write_Data.Text = "0";
            Write_Click(null, null);  //call the button click write routine
        }
        


        /// <summary>
        /// Unchecks the enable boxes for bits 0-6 and 10 and writes 0 to the whole of register
        /// 0x01. Reg01 restarts from 0, so later checkbox clicks build up from there.
        /// </summary>
        private static void Disable_All_Click(object sender, EventArgs e)
        {
            
            mainform.checkbox_reg01_b10.Checked = false;
            mainform.checkbox_reg01_b6.Checked = false;
            mainform.checkbox_reg01_b5.Checked = false;
            mainform.checkbox_reg01_b4.Checked = false;
            mainform.checkbox_reg01_b3.Checked = false;
            mainform.checkbox_reg01_b2.Checked = false;
            mainform.checkbox_reg01_b1.Checked = false;
            mainform.checkbox_reg01_b0.Checked = false;
            Reg01 = 0;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine

          }

        /// <summary>
        /// Checks the enable boxes and writes the fixed value 65151 to register 0x01. It then ORs
        /// bits 4 and 5 (0b110000) into Reg10, matching checkboxes b04 and b05, and writes it to
        /// address 16 while keeping its other bits.
        /// </summary>
        private static void EnableAll_Click(object sender, EventArgs e)
        {
           
            mainform.checkbox_reg10_b05.Checked = true;
            mainform.checkbox_reg10_b04.Checked = true;
            mainform.checkbox_reg01_b10.Checked = true;
            mainform.checkbox_reg01_b6.Checked = true;
            mainform.checkbox_reg01_b5.Checked = true;
            mainform.checkbox_reg01_b4.Checked = true;
            mainform.checkbox_reg01_b3.Checked = true;
            mainform.checkbox_reg01_b2.Checked = true;
            mainform.checkbox_reg01_b1.Checked = true;
            mainform.checkbox_reg01_b0.Checked = true;
            Reg01 = 65151;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine

            Reg10 = Reg10 | 0b00000110000;
            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }
 
        /// <summary>
        /// The same pattern serves every Reg01 and Reg10 checkbox handler below: OR in one bit when
        /// checked, or AND with a 16-bit mask when cleared, then write the whole shadow register.
        /// The AND mask also drops any bits above 15 that Reg01 may hold.
        /// </summary>
        private static void checkbox_reg01_b0_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b0.Checked == true) Reg01 = Reg01 | 0b1;
            else Reg01 = Reg01 & 0b1111111111111110;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg01_b1_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b1.Checked == true) Reg01 = Reg01 | 0b10;
            else Reg01 = Reg01 & 0b1111111111111101;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg01_b2_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b2.Checked == true) Reg01 = Reg01 | 0b100;
            else Reg01 = Reg01 & 0b1111111111111011;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg01_b3_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b3.Checked == true) Reg01 = Reg01 | 0b1000;
            else Reg01 = Reg01 & 0b1111111111110111;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg01_b4_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b4.Checked == true) Reg01 = Reg01 | 0b10000;
            else Reg01 = Reg01 & 0b1111111111101111;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg01_b5_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b5.Checked == true) Reg01 = Reg01 | 0b100000;
            else Reg01 = Reg01 & 0b1111111111011111;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg01_b6_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b6.Checked == true) Reg01 = Reg01 | 0b1000000;
            else Reg01 = Reg01 & 0b1111111110111111;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg01_b7_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b7.Checked == true) Reg01 = Reg01 | 0b10000000;
            else Reg01 = Reg01 & 0b1111111101111111;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg01_b8_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b8.Checked == true) Reg01 = Reg01 | 0b100000000;
            else Reg01 = Reg01 & 0b1111111011111111;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }

        /// <summary>
        /// Bit 10 is the same bit the range presets and EnableAll force on.
        /// </summary>
        private static void checkbox_reg01_b10_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg01_b10.Checked == true) Reg01 = Reg01 | 0b10000000000;
            else Reg01 = Reg01 & 0b1111101111111111;

            mainform.textbox_Address.Text = "1"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg01);
            Write_Click(null, null);  //call the button click write routine
        }


        /// <summary>
        /// Register 0x10 handlers use the same set/clear pattern as register 0x01. Bit 0 has no
        /// checkbox, so its value only changes through readback or EnableAll's OR.
        /// </summary>
        private static void checkbox_reg10_b10_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b10.Checked == true) Reg10 = Reg10 | 0b10000000000;
            else Reg10 = Reg10 & 0b1111101111111111;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }


        private static void checkbox_reg10_b09_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b09.Checked == true) Reg10 = Reg10 | 0b01000000000;
            else Reg10 = Reg10 & 0b1111110111111111;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg10_b08_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b08.Checked == true) Reg10 = Reg10 | 0b00100000000;
            else Reg10 = Reg10 & 0b1111111011111111;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg10_b07_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b07.Checked == true) Reg10 = Reg10 | 0b00010000000;
            else Reg10 = Reg10 & 0b1111111101111111;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg10_b06_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b06.Checked == true) Reg10 = Reg10 | 0b00001000000;
            else Reg10 = Reg10 & 0b1111111110111111;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg10_b05_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b05.Checked == true) Reg10 = Reg10 | 0b00000100000;
            else Reg10 = Reg10 & 0b1111111111011111;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg10_b04_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b04.Checked == true) Reg10 = Reg10 | 0b00000010000;
            else Reg10 = Reg10 & 0b1111111111101111;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg10_b03_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b03.Checked == true) Reg10 = Reg10 | 0b00000001000;
            else Reg10 = Reg10 & 0b1111111111110111;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg10_b02_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b02.Checked == true) Reg10 = Reg10 | 0b00000000100;
            else Reg10 = Reg10 & 0b1111111111111011;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void checkbox_reg10_b01_Click(object sender, EventArgs e)
        {
            if (mainform.checkbox_reg10_b01.Checked == true) Reg10 = Reg10 | 0b00000000010;
            else Reg10 = Reg10 & 0b1111111111111101;

            mainform.textbox_Address.Text = "16"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg10);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void comboBox_VTUNE_DAC_SLOPE_SelectedValueChanged(object sender, EventArgs e)
        {

            // Offset fills bits 0-8 and slope starts at bit 9, so an offset index above 511 would
            // spill into the slope field. Sent to address 73 (0x49).
            VTUNE_DAC_SLOPE = mainform.comboBox_VTUNE_DAC_SLOPE.SelectedIndex;
            Reg49 = VTUNE_DAC_OFFSET + VTUNE_DAC_SLOPE * 512;


            mainform.textbox_Address.Text = "73"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg49);
            Write_Click(null, null);  //call the button click write routine


        }

        private static void comboBox_VTUNE_DAC_OFFSET_SelectedValueChanged(object sender, EventArgs e)
        {

            // Same packing as the slope handler. Both rely on the other field being current.
            VTUNE_DAC_OFFSET = mainform.comboBox_VTUNE_DAC_OFFSET.SelectedIndex;
            Reg49 = VTUNE_DAC_OFFSET + VTUNE_DAC_SLOPE * 512;

            mainform.textbox_Address.Text = "73"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg49);
            Write_Click(null, null);  //call the button click write routine

        }

        private static void button_ClearWrite_Click(object sender, EventArgs e)
        {
            // Clears the log that Write_Click prepends each transfer to.
            mainform.textBoxData.Text = "";
        }

        private static void SCAN_EN_SelectedValueChanged(object sender, EventArgs e)
        {
            // The combobox index becomes the entire register 0x60, so any other bits in it are
            // written as 0.
            SCAN_EN = mainform.combobox_SCAN_EN.SelectedIndex;
            Reg60 = SCAN_EN;

            mainform.textbox_Address.Text = "96"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg60);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void comboBox_BAND_SelectedValueChanged(object sender, EventArgs e)
        {
            // Register 0x45 is VTUNE_CTRL*256 + VCO_BAND_SRC*128 + BAND. For example, BAND 32 with
            // the other two fields 0 gives 32, and adding VCO_BAND_SRC 1 gives 160.
            BAND = mainform.combobox_BAND.SelectedIndex;
            Reg45 = VTUNE_CTRL * 256 + 128 * VCO_BAND_SRC + BAND;

            mainform.textbox_Address.Text = "69"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg45);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void combobox_VTUNE_CTRL_SelectedValueChanged(object sender, EventArgs e)
        {
            VTUNE_CTRL = mainform.combobox_VTUNE_CTRL.SelectedIndex;
            Reg45 = VTUNE_CTRL * 256 + 128 * VCO_BAND_SRC + BAND;

            mainform.textbox_Address.Text = "69"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg45);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void VCO_BAND_SRC_SelectedValueChanged(object sender, EventArgs e)
        {
            VCO_BAND_SRC = mainform.combobox_VCO_BAND_SRC.SelectedIndex;
            Reg45 = VTUNE_CTRL * 256 + 128 * VCO_BAND_SRC + BAND;

            mainform.textbox_Address.Text = "69"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg45);
            Write_Click(null, null);  //call the button click write routine
        }

        private static void BANDCAL_SelectedValueChanged(object sender, EventArgs e)
        {
            // Register 0x44 holds only these two bits: BANDCAL at bit 0 and SDM_DIVD_CLR at bit 1.
            BANDCAL = mainform.combobox_BANDCAL.SelectedIndex;
            Reg44 = BANDCAL + 2 * SDM_DIVD_CLR;

            mainform.textbox_Address.Text = "68";  mainform.textbox_write_Data.Text = String.Format("{0}", Reg44);
            Write_Click(null, null);  //call the button click write routine 
        }

        private static void SDM_DIVD_CLR_SelectedValueChanged(object sender, EventArgs e)
        {
            SDM_DIVD_CLR = mainform.combobox_sdm_divd_clr.SelectedIndex;
            Reg44 = BANDCAL + 2 * SDM_DIVD_CLR;

            mainform.textbox_Address.Text = "68"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg44);
            Write_Click(null, null);  //call the button click write routine
        }


        /// <summary>
        /// Splits the 17-bit value across two registers. For example, 70000 gives Reg42 base 1 and
        /// Reg43 = 70000 - 65536 = 4464. With DITH_MAG 3 and DITH_EN 1, Reg42 becomes 1 + 6 + 8 =
        /// 15. Register 0x42 is written before 0x43.
        /// </summary>
        private static void DITH_VAL_SelectedValueChanged(object sender, EventArgs e)
        {
            DITH_VAL = mainform.combobox_dith_val.SelectedIndex;
            if (DITH_VAL < 65536)
            {
                Reg42 = 0;
                Reg43 = DITH_VAL;
            }
            else
            {
                Reg42 = 1;
                Reg43 = DITH_VAL - 65536;
            }
            Reg42 = Reg42 + 2 * DITH_MAG + 8 * DITH_EN;

            mainform.textbox_Address.Text = "66"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg42);
            Write_Click(null, null);  //call the button click write routine 

            mainform.textbox_Address.Text = "67"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg43);
            Write_Click(null, null);  //call the button click write routine 
    
        }

        /// <summary>
        /// Recomputes both words but sends only register 0x42, because a magnitude change does not
        /// alter register 0x43.
        /// </summary>
        private static void DITH_MAG_SelectedValueChanged(object sender, EventArgs e)
        {
            DITH_MAG = mainform.combobox_dith_mag.SelectedIndex;

            if (DITH_VAL < 65536)
            {
                Reg42 = 0;
                Reg43 = DITH_VAL;
            }
            else
            {
                Reg42 = 1;
                Reg43 = DITH_VAL - 65536;
            }

            Reg42 = Reg42 + 2 * DITH_MAG + 8 * DITH_EN;

            mainform.textbox_Address.Text = "66"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg42);
            Write_Click(null, null);  //call the button click write routine 
        }

        /// <summary>
        /// Sends both dither registers, 0x42 and then 0x43, in the same order as the DITH_VAL
        /// handler.
        /// </summary>
        private static void DITH_EN_SelectedValueChanged(object sender, EventArgs e)
        {
            DITH_EN = mainform.combobox_dith_en.SelectedIndex;

            if (DITH_VAL < 65536)
            {
                Reg42 = 0;
                Reg43 = DITH_VAL;
            }
            else
            {
                Reg42 = 1;
                Reg43 = DITH_VAL - 65536;
            }

            Reg42 = Reg42 + 2 * DITH_MAG + 8 * DITH_EN;

            mainform.textbox_Address.Text = "66"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg42);
            Write_Click(null, null);  //call the button click write routine 

            mainform.textbox_Address.Text = "67"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg43);
            Write_Click(null, null);  //call the button click write routine 

        }


        /// <summary>
        /// Register 0x40 is 32*ABLDLY + 4*CPCTRL + CLKEDGE. For example, ABLDLY 1, CPCTRL 2 and
        /// CLKEDGE 3 give 32 + 8 + 3 = 43.
        /// </summary>
        private static void ABLDLY_SelectedValueChanged(object sender, EventArgs e)
        {
            ABLDLY = mainform.combobox_abldly.SelectedIndex;
            Reg40 =  32 * ABLDLY + 4 * CPCTRL + CLKEDGE;
            mainform.textbox_Address.Text = "64"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg40);
            Write_Click(null, null);  //call the button click write routine 

        }

        /// <summary>
        /// Same packing as the ABLDLY handler, so all three fields must be current.
        /// </summary>
        private static void CPCTRL_SelectedValueChanged(object sender, EventArgs e)
        {
            CPCTRL = mainform.combobox_cpctrl.SelectedIndex;
            Reg40 =  32 * ABLDLY + 4 * CPCTRL + CLKEDGE;

            mainform.textbox_Address.Text = "64"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg40);
            Write_Click(null, null);  //call the button click write routine 

        }

        private static void CLK_EDGE_SelectedValueChanged(object sender, EventArgs e)
        {
            CLKEDGE = mainform.combobox_clk_edge.SelectedIndex;
            Reg40 =  32 * ABLDLY + 4 * CPCTRL + CLKEDGE;

            mainform.textbox_Address.Text = "64"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg40);
            Write_Click(null, null);  //call the button click write routine 

        }

        /// <summary>
        /// Register 0x31 is 64*MOD_RDAC + MOD_CDAC. The defaults give 64*32 + 0 = 2048.
        /// </summary>
        private static void MOD_CDAC_SelectedValueChanged(object sender, EventArgs e)
        {
            MOD_CDAC = mainform.combobox_MOD_CDAC.SelectedIndex;
            Reg31 = 64 * MOD_RDAC + MOD_CDAC;

            mainform.textbox_Address.Text = "49"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg31);
            Write_Click(null, null);  //call the button click write routine 

        }

        private static void MOD_RDAC_SelectedValueChanged(object sender, EventArgs e)
        {
            MOD_RDAC = mainform.combobox_MOD_RDAC.SelectedIndex;
            Reg31 = 64 * MOD_RDAC + MOD_CDAC;

            mainform.textbox_Address.Text = "49"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg31);
            Write_Click(null, null);  //call the button click write routine 

        }




        /// <summary>
        /// Register 0x20 with the defaults is 1024*1 + 64*0 + 5 = 1029.
        /// </summary>
        private static void BLEED_SelectedValueChanged(object sender, EventArgs e)
        {

            BLEED = mainform.combobox_bleed.SelectedIndex;
            Reg20 = 1024 * CSCALE + 64 * FSCALE + BLEED;

            mainform.textbox_Address.Text = "32"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg20);
            Write_Click(null, null);  //call the button click write routine 
        }

        private static void CSCALE_SelectedValueChanged(object sender, EventArgs e)
        {

            // Indices 0-3 map to 1, 3, 7 and 15, which fill the field at bit 10 with one to four
            // low set bits. The readback switch maps those four patterns back to the same indices,
            // and any other index leaves CSCALE unchanged.
            switch (mainform.combobox_cscale.SelectedIndex)
            {
                case 0: CSCALE = 1; break;
                case 1: CSCALE = 3; break;
                case 2: CSCALE = 7; break;
                case 3: CSCALE = 15; break;          
            }

            // Omits the FSCALE term, but FSCALE is always 0 here, so the result equals the BLEED
            // handler's formula. For example, index 2 with BLEED 5 gives 7*1024 + 5 = 7173.
            Reg20 = 1024 * CSCALE + BLEED;

            mainform.textbox_Address.Text = "32"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg20);
            Write_Click(null, null);  //call the button click write routine 
        }

        private static void REF_SEL_SelectedValueChanged(object sender, EventArgs e)
        {
            
            REF_SEL = mainform.combobox_ref_div_sel.SelectedIndex;

                  // Indices 0-4 give a reference multiplier of 2, 1, 0.5, 0.25 or 0.125. Any other
                  // index keeps the previous pll_ref_div.
                  switch (REF_SEL)
                {
                    case 0: pll_ref_div = 2.0; break;
                    case 1: pll_ref_div = 1.0; break;
                    case 2: pll_ref_div = 0.5; break;
                    case 3: pll_ref_div = 0.25; break;
                    case 4: pll_ref_div = 0.125; break;

                }

                // With the defaults (REF_MUX_SEL 0, PFD_Polarity 1, REF_SEL 1) the value is 0 + 8
                // + 1 = 9, sent to address 33 (0x21).
                Reg21 = 16 * REF_MUX_SEL + 8 * PFD_Polarity + REF_SEL;

                mainform.textbox_Address.Text = "33"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg21);
                Write_Click(null, null);  //call the button click write routine 

                // Recomputes pfd_freq with the new multiplier and reprograms registers 2-4, unless
                // a file is being replayed.
                if (read_back_file == false) calc_synth();
            
        }

        private static void PFD_Polarity_SelectedValueChanged(object sender, EventArgs e)
        {

            // Polarity does not change frequency, so there is no calc_synth call.
            PFD_Polarity = mainform.combobox_PFD_Polarity.SelectedIndex;
            Reg21 = 16 * REF_MUX_SEL + 8 * PFD_Polarity + REF_SEL;

            mainform.textbox_Address.Text = "33"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg21);
            Write_Click(null, null);  //call the button click write routine 

        }

        private static void REF_MUX_SEL_SelectedValueChanged(object sender, EventArgs e)
        {
           
            // Writes register 0x21 with the new mux selection in bits 4-6 and does not call
            // calc_synth, so pfd_freq keeps its last value.
            REF_MUX_SEL = mainform.combobox_ref_mux_sel.SelectedIndex;
            Reg21 = 16 * REF_MUX_SEL + 8 * PFD_Polarity + REF_SEL;

            mainform.textbox_Address.Text = "33"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg21);
            Write_Click(null, null);  //call the button click write routine 
       
        }

        private static void DIV_MODE_SelectedValueChanged(object sender, EventArgs e)
        {
         
            // Register 0x02 holds INT in bits 0-10 and the mode in bit 11, so INT must stay below
            // 2048 or it runs into the mode bit. For example, INT 52 in mode 1 gives 52 + 2048 =
            // 2100.
            DIV_MODE = mainform.combobox_div_mode.SelectedIndex;

            //INCLUDE DIV_MODE BIT IN REGISTER 2
            Reg02 = (int)(INT + (DIV_MODE << 11));
            Address = 0x02; Data = (UInt16)(Reg02);
            mainform.textbox_Address.Text = "2"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg02);
            Write_Click(null, null);  //call the button click write routine 

            // The step-size box is hidden in integer mode, matching inc/dec, which ignore the step
            // size when DIV_MODE is not 0.
            if (DIV_MODE == 0) mainform.textBox_step_size.Visible = true; else mainform.textBox_step_size.Visible = false;
        }
    
        private static void BAL_COUT_1_SelectedValueChanged(object sender, EventArgs e)
        {

            // Register 0x30 is 16*BAL_COUT + BAL_CIN, each in 4 bits. For example, 3 and 5 give
            // 53.
            BAL_COUT = mainform.combobox_bal_cout_1.SelectedIndex;
            Reg30 = 16 * BAL_COUT + BAL_CIN;
            mainform.textbox_Address.Text = "48"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg30);
            Write_Click(null, null);  //call the button click write routine 
       
        }
        private static void BAL_CIN_1_SelectedValueChanged(object sender, EventArgs e)
        {

            // Same packing as the COUT handler.
            BAL_CIN = mainform.combobox_bal_cin_1.SelectedIndex;
            Reg30 = 16 * BAL_COUT + BAL_CIN;
            mainform.textbox_Address.Text = "48";mainform.textbox_write_Data.Text = String.Format("{0}", Reg30);
            Write_Click(null, null);  //call the button click write routine

        }
        

 

        private static void Data_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
           
        }

        private static void Address_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {

        }

		/// <summary>
		/// Reads one register. It first sends a vendor transfer with Value 5 and Index 0, the same
		/// prefix as the full readback's write of 0 to address 5. It then reads from the address
		/// typed in the textbox. Index is still 0 from the first transfer, and the result is shown
		/// as four hex digits with the high byte first.
		/// </summary>
		private static void Read_DUT_reg_Click(object sender, EventArgs e)
		{
		    if (usb_connected)
			{

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                myDevice.ControlEndPt.Value = 0x5; myDevice.ControlEndPt.Index = 0;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = UInt16.Parse(mainform.textbox_Address.Text);

                

                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_data.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                
            }
		}

        /// <summary>
        /// Reads every register in a fixed order, and each read follows a write of 0 to address 5
        /// through Write_Click. That write also leaves the endpoint Index at 0 for the read that
        /// follows. Each value updates RegNN and RegNN_read, then the controls. Because setting a
        /// combobox index raises its handler, many controls also rewrite their register from fields
        /// that the readback may not have updated yet.
        /// </summary>
        private static void Read_DUT_Click(object sender, System.EventArgs e)
        {
            if (usb_connected)
            {

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine


                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x1;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x01.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);


                // Reg01 takes the chip's value, so later checkbox clicks OR and AND into what the
                // chip holds.
                Reg01_read = buf[0] * 256 + buf[1];
                Reg01 = Reg01_read;
                if ((Reg01_read & 0b1) == 0) mainform.checkbox_reg01_b0.Checked = false; else mainform.checkbox_reg01_b0.Checked = true;
                if ((Reg01_read & 0b10) == 0) mainform.checkbox_reg01_b1.Checked = false; else mainform.checkbox_reg01_b1.Checked = true;
                if ((Reg01_read & 0b100) == 0) mainform.checkbox_reg01_b2.Checked = false; else mainform.checkbox_reg01_b2.Checked = true;
                if ((Reg01_read & 0b1000) == 0) mainform.checkbox_reg01_b3.Checked = false; else mainform.checkbox_reg01_b3.Checked = true;
                if ((Reg01_read & 0b10000) == 0) mainform.checkbox_reg01_b4.Checked = false; else mainform.checkbox_reg01_b4.Checked = true;
                if ((Reg01_read & 0b100000) == 0) mainform.checkbox_reg01_b5.Checked = false; else mainform.checkbox_reg01_b5.Checked = true;
                if ((Reg01_read & 0b1000000) == 0) mainform.checkbox_reg01_b6.Checked = false; else mainform.checkbox_reg01_b6.Checked = true;
                if ((Reg01_read & 0b10000000) == 0) mainform.checkbox_reg01_b7.Checked = false; else mainform.checkbox_reg01_b7.Checked = true;
                if ((Reg01_read & 0b100000000) == 0) mainform.checkbox_reg01_b8.Checked = false; else mainform.checkbox_reg01_b8.Checked = true;
                
                // Changing SelectedIndex raises SelectedIndexChanged. For this combobox that runs
                // comboBox_QUAD_DIV_EN_Click, which presets registers 1 and 34, so it is unhooked
                // while the readback shows the range.
                mainform.comboBox_QUAD_DIV_EN.SelectedIndexChanged -= new System.EventHandler(comboBox_QUAD_DIV_EN_Click);
                // Bit 9 only selects index 0 or 1, so readback never shows indices 2 or 3.
                if ((Reg01_read & 0b1000000000) == 0) 
                    mainform.comboBox_QUAD_DIV_EN.SelectedIndex = 0; 
                    else mainform.comboBox_QUAD_DIV_EN.SelectedIndex = 1;
                mainform.comboBox_QUAD_DIV_EN.SelectedIndexChanged += new System.EventHandler(comboBox_QUAD_DIV_EN_Click);

                if ((Reg01_read & 0b10000000000) == 0) mainform.checkbox_reg01_b10.Checked = false; else mainform.checkbox_reg01_b10.Checked = true;

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine


                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x2;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x02.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);


                Reg02_read = buf[0] * 256 + buf[1];
                Reg02 = Reg02_read;
                // Example: 0x0834 (2100) gives INT = 52 and, through bit 11, div mode 1.
                INT = Reg02_read & 0b11111111111;
                mainform.textBox_int.Text = String.Format("{0}", INT);
                Console.WriteLine(String.Format("INT in readback {0}", INT));

                if (((Reg02_read & 0b100000000000) == 0)) 
                    mainform.combobox_div_mode.SelectedIndex = 0;  
                else 
                    mainform.combobox_div_mode.SelectedIndex = 1;


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x3;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x03.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg03_read = buf[0] * 256 + buf[1];
                Reg03 = Reg03_read;
                // FRAC and MOD are taken as whole 16-bit values and kept as doubles for the
                // frequency formulas below.
                mainform.textBox_frac.Text = String.Format("{0}", (Reg03_read & 0b1111111111111111));

                FRAC = Reg03;
                Console.WriteLine(String.Format("FRAC in readback {0}", FRAC));


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x4;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x04.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg04_read = buf[0] * 256 + buf[1];
                Reg04 = Reg04_read;
                mainform.textBox_mod.Text = String.Format("{0}", (Reg04_read & 0xffff));

                MOD = Reg04;
                Console.WriteLine(String.Format("MOD in readback {0}", MOD));


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x20;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x20.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg20_read = buf[0] * 256 + buf[1];
                Reg20 = Reg20_read;

                 // BLEED is the low 6 bits of register 0x20.
                 mainform.combobox_bleed.SelectedIndex = Reg20_read & 0b111111;

                 // Only bits 10-13 are matched against the four patterns the CSCALE handler
                 // writes. Any other combination leaves the combobox as it was.
                 switch (Reg20_read & 0b11110000000000)
                 {
                     case 0b00010000000000: mainform.combobox_cscale.SelectedIndex = 0;  break;
                     case 0b00110000000000: mainform.combobox_cscale.SelectedIndex = 1; break;
                     case 0b01110000000000: mainform.combobox_cscale.SelectedIndex = 2; break;
                     case 0b11110000000000: mainform.combobox_cscale.SelectedIndex = 3; break;
                     default: break;
                 }

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x10;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x10.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg10_read = buf[0] * 256 + buf[1];
                Reg10 = Reg10_read;

                // Bit 0 of register 0x10 has no checkbox, so it is kept only in Reg10.
                if ((Reg10_read & 0b10) == 0) mainform.checkbox_reg10_b01.Checked = false; else mainform.checkbox_reg10_b01.Checked = true;
                if ((Reg10_read & 0b100) == 0) mainform.checkbox_reg10_b02.Checked = false; else mainform.checkbox_reg10_b02.Checked = true;
                if ((Reg10_read & 0b1000) == 0) mainform.checkbox_reg10_b03.Checked = false; else mainform.checkbox_reg10_b03.Checked = true; 
                if ((Reg10_read & 0b10000) == 0) mainform.checkbox_reg10_b04.Checked = false; else mainform.checkbox_reg10_b04.Checked = true;
                if ((Reg10_read & 0b100000) == 0) mainform.checkbox_reg10_b05.Checked = false; else mainform.checkbox_reg10_b05.Checked = true;
                if ((Reg10_read & 0b1000000) == 0) mainform.checkbox_reg10_b06.Checked = false; else mainform.checkbox_reg10_b06.Checked = true;
                if ((Reg10_read & 0b10000000) == 0) mainform.checkbox_reg10_b07.Checked = false; else mainform.checkbox_reg10_b07.Checked = true;
                if ((Reg10_read & 0b100000000) == 0) mainform.checkbox_reg10_b08.Checked = false; else mainform.checkbox_reg10_b08.Checked = true;
                if ((Reg10_read & 0b1000000000) == 0) mainform.checkbox_reg10_b09.Checked = false; else mainform.checkbox_reg10_b09.Checked = true;
                if ((Reg10_read & 0b10000000000) == 0) mainform.checkbox_reg10_b10.Checked = false; else mainform.checkbox_reg10_b10.Checked = true;

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x21;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x21.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg21_read = buf[0] * 256 + buf[1];
                Reg21 = Reg21_read;

                // Selector values 5-7 show as index 4.
                if ((Reg21_read & 0b111) > 0b100) 
                    mainform.combobox_ref_div_sel.SelectedIndex = 4; else 
                { 
                    mainform.combobox_ref_div_sel.SelectedIndex = (Reg21_read & 0b111);

                    switch (REF_SEL)
                    {
                        case 0: pll_ref_div = 2.0; break;
                        case 1: pll_ref_div = 1.0; break;
                        case 2: pll_ref_div = 0.5; break;
                        case 3: pll_ref_div = 0.25; break;
                        case 4: pll_ref_div = 0.125; break;

                    }

                }

                if ((Reg21_read & 0b1000) == 0) 
                    mainform.combobox_PFD_Polarity.SelectedIndex = 0;
                    else mainform.combobox_PFD_Polarity.SelectedIndex = 1;

                // REF_MUX_SEL is bits 4-6 of register 0x21.
                mainform.combobox_ref_mux_sel.SelectedIndex = ((Reg21_read & 0b1110000) / 16);

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x22;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x22.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg22_read = buf[0] * 256 + buf[1];
                Reg22 = Reg22_read;

                // Values 5-7 of the 3-bit selector show as index 4.
                if ((Reg22_read & 0b111) > 0b100) 
                    mainform.combobox_vco_sel.SelectedIndex = 4;
                    else
                    mainform.combobox_vco_sel.SelectedIndex = (Reg22_read & 0b111);

                // The flags are set here as well as the boxes, because setting Checked does not
                // raise the Click handlers that would update them.
                if ((Reg22_read & 0b1000) == 0) { mainform.checkbox_DIV4_EN.Checked = false; DIV4_EN = 0;} else { mainform.checkbox_DIV4_EN.Checked = true; DIV4_EN = 1;}
                if ((Reg22_read & 0b10000) == 0) { mainform.checkbox_DIV8_EN.Checked = false; DIV8_EN = 0;} else { mainform.checkbox_DIV8_EN.Checked = true; DIV8_EN = 1; }
                if ((Reg22_read & 0b100000) == 0) { mainform.checkbox_DRVDIV2_EN.Checked = false; DRVDIV2_EN = 0; } else { mainform.checkbox_DRVDIV2_EN.Checked = true; DRVDIV2_EN = 1; }

                // The drive level, R2SEL and R4SEL use bits 6-7, 8-11 and 12-15 of register 0x22.
                mainform.combobox_LO_DRV_LVL.SelectedIndex =((Reg22_read & 0b11000000) / 64);
                mainform.combobox_VCO_LDO_R2SEL.SelectedIndex = ((Reg22_read & 0b111100000000) / 256); 
                mainform.combobox_VCO_LDO_R4SEL.SelectedIndex = ((Reg22_read & 0b1111000000000000) / 4096);



                // Rebuilds the frequencies from the INT, FRAC and MOD just read and the current
                // pfd_freq field; pfd_freq is not read from the chip. For example, with pfd 38.4,
                // INT 52, FRAC 128, MOD 1536 and prescalar 2: vco = 38.4*(52 + 128/1536)*2 = 4000.
                // lo_out = 4000/2 = 2000 with no dividers, and the step is 2*38.4/1536/2*1000 =
                // 25. If MOD reads as 0, the double division gives infinity or NaN, and that is
                // what is displayed.
                vco_freq = pfd_freq*(INT + FRAC/MOD)*prescalar; //in MHz

                lo_out_freq = (vco_freq / (prescalar*(1 + DIV4_EN) * (1 + DIV8_EN))) ;
                lo_out_step_size = (2*pfd_freq / MOD / (prescalar*(1 + DIV4_EN) * (1 + DIV8_EN)))*1000; //in Hz

                Console.WriteLine(String.Format("PFD_freq {0}", pfd_freq)); 
                Console.WriteLine(String.Format("vco_freq {0}", vco_freq));
                Console.WriteLine(String.Format("lo_out_freq {0}", lo_out_freq));
                Console.WriteLine(String.Format("lo_out_step_size {0}", lo_out_step_size));
                Console.WriteLine(String.Format("INT at very end of readback {0}", INT));
                Console.WriteLine(String.Format("FRAC at very end of readback {0}", FRAC));
                Console.WriteLine(String.Format("MOD at very end of readback {0}", MOD));
                
                mainform.textBox_VCO_freq.Text = String.Format("{0}", vco_freq);
                mainform.textBox_lo_out_freq.Text = String.Format("{0}", lo_out_freq);
                mainform.textBox_step_size.Text = String.Format("{0}", lo_out_step_size);

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine


                    // Register 0x30 splits into BAL_CIN (bits 0-3) and BAL_COUT (bits 4-7).
                    myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x30;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x30.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg30_read = buf[0] * 256 + buf[1];
                Reg30 = Reg30_read;

                mainform.combobox_bal_cin_1.SelectedIndex = ((Reg30_read & 0b1111));
                mainform.combobox_bal_cout_1.SelectedIndex = ((Reg30_read & 0b11110000) / 16);


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x31;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x31.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg31_read = buf[0] * 256 + buf[1];
                Reg31 = Reg31_read;

                // MOD_CDAC is bits 0-5 and MOD_RDAC bits 6-12.
                mainform.combobox_MOD_CDAC.SelectedIndex = Reg31_read & 0b111111;
                mainform.combobox_MOD_RDAC.SelectedIndex = (Reg31_read & 0b1111111000000) / 64;


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x32;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x32.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg32_read = buf[0] * 256 + buf[1];
                Reg32 = Reg32_read;

                // ILO, QLO, POLi and POLq are unpacked with the same bit positions their handlers
                // pack.
                mainform.combobox_ILO.SelectedIndex = Reg32_read & 0b1111;
                mainform.combobox_QLO.SelectedIndex = (Reg32_read & 0b11110000) / 16;
                mainform.combobox_POLi.SelectedIndex = (Reg32_read & 0b1100000000) / 256;
                mainform.combobox_POLq.SelectedIndex = (Reg32_read & 0b110000000000) / 1024;


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x33;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x33.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg33_read = buf[0] * 256 + buf[1];
                Reg33 = Reg33_read;

                // DCOFFQ is the low byte and DCOFFI the high byte.
                mainform.combobox_DCOFFQ.SelectedIndex = Reg33_read & 0b11111111;
                mainform.combobox_DCOFFI.SelectedIndex = (Reg33_read & 0b1111111100000000) / 256;


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine


                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x40;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x40.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg40_read = buf[0] * 256 + buf[1];
                Reg40 = Reg40_read;

                mainform.combobox_clk_edge.SelectedIndex = ((Reg40_read & 0b11));
                // CPCTRL is bits 2-4, and values above 4 show as index 4.
                if ((Reg40_read & 0b11100) > 0b10000) mainform.combobox_cpctrl.SelectedIndex = 4; else mainform.combobox_cpctrl.SelectedIndex = ((Reg40_read & 0b11100) / 4);
                mainform.combobox_abldly.SelectedIndex = ((Reg40_read & 0b1100000) / 32);

                

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine


                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x42;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x42.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                // Register 0x42 is only stored here. Its bits are applied to the controls after
                // register 0x43 arrives, because the dither value needs both.
                Reg42_read = buf[0] * 256 + buf[1];
                Reg42 = Reg42_read;

              



                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine


                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x43;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x43.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg43_read = buf[0] * 256 + buf[1];
                Reg43 = Reg43_read;

                // The index is capped at 1549.
                if ((Reg43_read & 0b11111111111) > 1549)
                    mainform.combobox_dith_val.SelectedIndex = (Reg42_read & 0b1) * 4096 + 1549;
                else
                    mainform.combobox_dith_val.SelectedIndex = ((Reg42_read & 0b1) * 4096 + (Reg43_read & 0b11111111111));

                // The dither value index combines bit 0 of register 0x42 times 4096 with the low
                // 11 bits of register 0x43. For example, 1 and 100 give 4196 before the cap.
                // Magnitude is bits 1-2 and enable is bit 3.
                mainform.combobox_dith_mag.SelectedIndex = (Reg42_read & 0b110) / 2;
                mainform.combobox_dith_en.SelectedIndex = (Reg42_read & 0b1000) / 8;


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x44;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x44.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg44_read = buf[0] * 256 + buf[1];
                Reg44 = Reg44_read;

                // Register 0x44 holds BANDCAL in bit 0 and SDM_DIVD_CLR in bit 1.
                mainform.combobox_BANDCAL.SelectedIndex = (Reg44_read & 0b1);
                mainform.combobox_sdm_divd_clr.SelectedIndex = (Reg44_read & 0b10) / 2;

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x45;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x45.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg45_read = buf[0] * 256 + buf[1];
                Reg45 = Reg45_read;


                // BAND is the low 7 bits, VCO_BAND_SRC bit 7 and VTUNE_CTRL bits 8-9.
                mainform.combobox_BAND.SelectedIndex = Reg45_read & 0b1111111;
                mainform.combobox_VCO_BAND_SRC.SelectedIndex = (Reg45_read & 0b10000000) / 128;
                mainform.combobox_VTUNE_CTRL.SelectedIndex = (Reg45_read & 0b1100000000) / 256;

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x46;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x46.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg46_read = buf[0] * 256 + buf[1];
                // Registers 0x46-0x48 are only stored and shown in hex. No control is set from
                // them.
                Reg46 = Reg46_read;

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x47;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x47.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg47_read = buf[0] * 256 + buf[1];
                Reg47 = Reg47_read;


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x48;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x48.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg48_read = buf[0] * 256 + buf[1];
                Reg48 = Reg48_read;


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x49;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x49.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg49_read = buf[0] * 256 + buf[1];
                Reg49 = Reg49_read;
                // VTUNE_DAC_OFFSET is bits 0-8 and VTUNE_DAC_SLOPE bits 9-13.
                mainform.comboBox_VTUNE_DAC_OFFSET.SelectedIndex = (Reg49_read & 0b111111111);
                mainform.comboBox_VTUNE_DAC_SLOPE.SelectedIndex = (Reg49_read & 0b11111000000000) / 512;

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                myDevice.ControlEndPt.Value = 0x60;
                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                mainform.textBox_read_0x60.Text = String.Format("0x{0:x4}", buf[0] * 256 + buf[1]);
                Reg60_read = buf[0] * 256 + buf[1];
                // Register 0x60 is stored and shown, but the SCAN_EN combobox is not set from it.
                Reg60 = Reg60_read;


                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                // The address is staged in the textbox and parsed from there. The textbox then
                // still holds the last read address once the readback ends.
                mainform.textbox_Address.Text = "126";
                myDevice.ControlEndPt.Value = UInt16.Parse(mainform.textbox_Address.Text);

                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
                
                
                
                if (mainform.textbox_Address.Text == "126")
                {
                    
                    // Register 0x7E layout: in the low byte, bits 0-3 are FE_VER and bits 4-7
                    // BE_VER; in the high byte, bits 0-5 are VARIANT and bit 7 IS_RESET. For
                    // example, bytes 0x85, 0x21 give FE 1, BE 2, VARIANT 5 and IS_RESET 1.
                    int FE_VER = buf[1] & 0b1111;
                    int BE_VER = (buf[1] & 0b11110000) >> 4;
                    int VARIANT = buf[0] & 0b111111;
                    int IS_RESET = (buf[0] & 0b10000000) >> 7;
                    mainform.textBox_FE_VER.Text = String.Format("{0}", FE_VER);
                    mainform.textBox_BE_VER.Text = String.Format("{0}", BE_VER);
                    mainform.textBox_VARIANT.Text = String.Format("{0}", VARIANT);
                    mainform.textBox_IS_RESET.Text = String.Format("{0}", IS_RESET);
                }

                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
                mainform.textbox_Address.Text = "5";
                mainform.textbox_write_Data.Text = "0";
                Write_Click(null, null);  //call the button click write routine

                myDevice.ControlEndPt.Direction = CyConst.DIR_FROM_DEVICE;
                // After this read, textbox_Address holds "127" and textbox_write_Data "0", which
                // is what a manual Write press would send next.
                mainform.textbox_Address.Text = "127";
                myDevice.ControlEndPt.Value = UInt16.Parse(mainform.textbox_Address.Text);

                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);



                if (mainform.textbox_Address.Text == "127")
                {
                    // PART_ID is 12 bits: the low nibble of the high byte times 256, plus the low
                    // byte. SIF_VER is the upper nibble of the high byte.
                    int PART_ID = (buf[0] & 0b1111) * 256 + buf[1];
                    int SIF_VER = (buf[0] & 0b11110000) >> 4;
                    mainform.textBox_PART_ID.Text = String.Format("{0}", PART_ID);
                    mainform.textBox_SIF_VER.Text = String.Format("{0}", SIF_VER );
                }

            }
		}

		/// <summary>
		/// Sends one register write as a vendor control transfer with Value = address and Index =
		/// data. Int32.Parse throws on non-numeric text. In the default unchecked context the
		/// UInt16 casts wrap out-of-range values. When not connected, nothing is sent or logged.
		/// </summary>
		private static void Write_Click(object sender, EventArgs e)
		{
		    if (usb_connected)
			{
                myDevice.ControlEndPt.Direction = CyConst.DIR_TO_DEVICE;
			    myDevice.ControlEndPt.Value = (UInt16)(Int32.Parse(mainform.textbox_Address.Text)); 
			    myDevice.ControlEndPt.Index = (UInt16)(Int32.Parse(mainform.textbox_write_Data.Text));

                xferdatasuccess = myDevice.ControlEndPt.XferData(ref buf, ref buf_len);
				// Each transfer is logged at the top of the text box, newest first. For example,
				// address 34 with data 14976 logs "0x22:0x3a80".
				mainform.textBoxData.Text = String.Format("0x{0:x2}:0x{1:x4}\n", myDevice.ControlEndPt.Value, myDevice.ControlEndPt.Index) + mainform.textBoxData.Text;
			}
		}

		private static void usbDevices_DeviceRemoved(object sender, EventArgs e)
        {
            // Only the flag changes. myDevice is left in place, but every transfer routine checks
            // usb_connected first.
            usb_connected = false;
            mainform.textBox_usb_connected.Text = "FX2 USB device disconnected";
            mainform.textBox_usb_connected.BackColor = Color.Yellow;

            mainform.textBox_hex_file_loaded.Text = ".hex file is unloaded";
            mainform.textBox_hex_file_loaded.BackColor = Color.Yellow; 
        }

        private static void usbDevices_DeviceAttached(object sender, EventArgs e)
        {
            // The flag is set before the new lookup, so it is true even if the lookup below finds
            // nothing.
            usb_connected = true;

            // A fresh list picks up the device that just arrived. Handlers are subscribed on the
            // new list so later plug events still arrive.
            usbDevices = new USBDeviceList(CyConst.DEVICES_CYUSB);
            usbDevices.DeviceAttached += new EventHandler(usbDevices_DeviceAttached);
            usbDevices.DeviceRemoved += new EventHandler(usbDevices_DeviceRemoved);
            myDevice = usbDevices[0x0456, 0x7050] as CyFX2Device; 

            mainform.textBox_usb_connected.Text = "FX2 USB device found, connected";
            mainform.textBox_usb_connected.BackColor = Color.Green;

            // With no arguments the firmware image is always loaded. With one argument it loads
            // only when that argument is "load". Two-argument runs do not load it. The device is
            // held in reset while the image is written and released afterwards. The .hex path is
            // relative to the working directory.
            if (arggs.Length == 0)
            {
                myDevice.Reset(1);
                loaded = myDevice.LoadExternalRam("ADRF6720.hex");
                myDevice.Reset(0);
            }

            if (arggs.Length == 1)
            {
                if (arggs[0] == "load")
                {
                    myDevice.Reset(1);//put 8051 in reset state
                    loaded = myDevice.LoadExternalRam("ADRF6720.hex"); //load written code

                    myDevice.Reset(0);//take 8051 out of reset state so it can run code
                }
            }

            // There is no else branch, so a failed or skipped load leaves the earlier status text
            // in place.
            if (loaded == true)
            {
                mainform.textBox_hex_file_loaded.Text = ".hex file successfully loaded";
                mainform.textBox_hex_file_loaded.BackColor = Color.Green;
            }


            // These request fields apply to every later XferData call in this class. Every write
            // and read depends on them having been set here.
            myDevice.ControlEndPt.Target = CyConst.TGT_DEVICE;
            myDevice.ControlEndPt.ReqType = CyConst.REQ_VENDOR;
            myDevice.ControlEndPt.ReqCode = 0xb0;


        }

        /// <summary>
        /// Reprograms the synthesizer from lo_out_freq. It first picks the VCO frequency and output
        /// dividers, then the VCO band (writing register 0x22), then computes pfd_freq and
        /// INT/MOD/FRAC and writes registers 2, 3 and 4. Last it refreshes the frequency textboxes.
        /// </summary>
        private static void calc_synth()
        {
            //calculate lo_out_freq from step_size and mode_bit
            if (VCO_SEL == 4) //if full bypass, never hit lo_div
            {
                // In the VCO_SEL 4 bypass branch the divider flags come from the user and are only
                // read. The factor is 1, 2, 2 or 4. For example, 2000 with DIV4 on gives 2000*2*2
                // = 8000.
                if (DIV4_EN == 0 && DIV8_EN == 0)
                {
                    vco_freq = (lo_out_freq * prescalar * 1);
                }
                if (DIV4_EN == 0 && DIV8_EN == 1)
                {
                    vco_freq = (lo_out_freq * prescalar * 2);
                }
                if (DIV4_EN == 1 && DIV8_EN == 0)
                {
                    vco_freq = (lo_out_freq * prescalar * 2);
                }
                if (DIV4_EN == 1 && DIV8_EN == 1)
                {
                    vco_freq = (lo_out_freq * prescalar * 2 * 2);
                }
            }
            else //if LO_DIV in use
            {
                // Output bands choose the divide: (1400, 2855] gives VCO = 2x, (700, 1427.5] gives
                // 4x, and [350, 713.75] gives 8x. Overlaps go to the first test that matches, so
                // 1410 uses 2x. Below 350 or above 2855, vco_freq and the flags keep their old
                // values. For example, 1000 sets DIV4 and a VCO of 4000.
                if (((1.4 * 1000) < lo_out_freq) && (lo_out_freq <= (2.855 * 1000))) // lodiv =1
                {
                    DIV4_EN = 0;
                    DIV8_EN = 0;
                    vco_freq = (lo_out_freq * 2);
                    System.Console.WriteLine(String.Format("vco_freq:{0}", vco_freq));
                    mainform.checkbox_DIV4_EN.Checked = false;
                    mainform.checkbox_DIV8_EN.Checked = false;
                }
                else if (((700) < lo_out_freq) && (lo_out_freq <= (1.4275 * 1000))) // lodiv =2
                {
                    DIV4_EN = 1;
                    DIV8_EN = 0;
                    vco_freq = (lo_out_freq * 4);
                    System.Console.WriteLine(String.Format("vco_freq:{0}", vco_freq));
                    mainform.checkbox_DIV4_EN.Checked = true;
                    mainform.checkbox_DIV8_EN.Checked = false;
                }
                else if ((350 <= lo_out_freq) && (lo_out_freq <= 713.75)) // lodiv =4
                {
                    DIV4_EN = 1;
                    DIV8_EN = 1;
                    vco_freq = (lo_out_freq * 8);
                    System.Console.WriteLine(String.Format("vco_freq:{0}", vco_freq));
                    mainform.checkbox_DIV4_EN.Checked = true;
                    mainform.checkbox_DIV8_EN.Checked = true;
                }

                //calculate and set VCO_SEL based on vco_freq
                if (((4.6 * 1000) < vco_freq) && (vco_freq <= (5.7 * 1000))) //highest mode
                {
                    VCO_SEL = 0;
                    Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
                    mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
                    Write_Click(null, null);  //call the button click write routine
                    mainform.combobox_vco_sel.SelectedIndex = 0;
                }
                else if (((4.02 * 1000) < vco_freq) && (vco_freq <= (4.6 * 1000)))
                {
                   VCO_SEL = 1;
                   Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
                   mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
                   Write_Click(null, null);  //call the button click write routine
                   mainform.combobox_vco_sel.SelectedIndex = 1;

                }
                else if (((3.5 * 1000) <= vco_freq) && (vco_freq <= (4.02 * 1000)))
                {
                   VCO_SEL = 2;
                   Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
                   mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
                   Write_Click(null, null);  //call the button click write routine
                   mainform.combobox_vco_sel.SelectedIndex = 2;

                }
                else if (((2.850 * 1000) <= vco_freq) && (vco_freq <= (3.5 * 1000))) //lowest mode
               {
                   VCO_SEL = 3;
                   Reg22 = VCO_LDO_R4SEL * 4096 + VCO_LDO_R2SEL * 256 + LO_DRV_LVL * 64 + DRVDIV2_EN * 32 + DIV8_EN * 16 + DIV4_EN * 8 + VCO_SEL;
                   mainform.textbox_Address.Text = "34"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg22);
                   Write_Click(null, null);  //call the button click write routine
                   mainform.combobox_vco_sel.SelectedIndex = 3;
                }

            }

            // pfd_freq is recomputed here, after the band choice, from the reference and its
            // multiplier: 153.6 * 0.25 = 38.4.
            pfd_freq = pll_ref_in * pll_ref_div;
            // For example, 25 * (2*1*1) / 1000 = 0.05 with no dividers, or 0.1 with DIV4 on.
            FVCO_Step = (lo_out_step_size * (prescalar*(1 + DIV4_EN) * (1 + DIV8_EN)) / 1000);

            Console.WriteLine(String.Format("pfd_freq: {0}", pfd_freq));
            Console.WriteLine(String.Format("lo_step: {0}", lo_out_step_size));

            // Example with vco 4000, prescalar 2 and pfd 38.4: the ratio is 4000/76.8 = 52.0833,
            // so INT is 52. MOD is round(76.8/0.05) = 1536 and FRAC is round(0.0833*1536) = 128.
            // Math.Round rounds exact halves to the even neighbour.
            INT = Math.Floor(vco_freq / (prescalar * pfd_freq));
            MOD = Math.Round(prescalar * pfd_freq / FVCO_Step);
            FRAC = Math.Round(((vco_freq / prescalar / pfd_freq) - INT) * MOD);
               


            //INCLUDE DIV_MODE BIT IN REGISTER 2
            Reg02 = (int)(INT + (DIV_MODE << 11));
            Address = 0x02; Data = (UInt16)(Reg02);
            // Registers 2, 3 and 4 are written in that order. Reg02 adds the mode bit at bit 11,
            // and FRAC and MOD are truncated to int before Write_Click's 16-bit cast.
            mainform.textbox_Address.Text = "2"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg02);
            Write_Click(null, null);  //call the button click write routine 

     
            Reg03 = (int)(FRAC);
            mainform.textbox_Address.Text = "3"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg03);
            Write_Click(null, null);  //call the button click write routine

            Reg04 = (int)(MOD);
            mainform.textbox_Address.Text = "4"; mainform.textbox_write_Data.Text = String.Format("{0}", Reg04);
            Write_Click(null, null);  //call the button click write routine


            // The displayed values are those just computed and sent, not values read back from the
            // chip.
            mainform.textBox_int.Text = String.Format("{0}", INT);
            mainform.textBox_mod.Text = String.Format("{0}", MOD);
            mainform.textBox_frac.Text = String.Format("{0}", FRAC);
            mainform.textBox_ref_in.Text = String.Format("{0}", pll_ref_in);
            mainform.textBox_pfd_freq.Text = String.Format("{0}", pfd_freq);
            mainform.textBox_lo_out_freq.Text = String.Format("{0}", lo_out_freq);
            mainform.textBox_step_size.Text = String.Format("{0}", lo_out_step_size);
            mainform.textBox_VCO_freq.Text = String.Format("{0}", vco_freq);
            mainform.textBox_step_size_mult.Text = String.Format("{0}", lo_out_step_size_mult);

            Console.WriteLine(String.Format("INT: {0}", INT));
            Console.WriteLine(String.Format("Frac: {0}", FRAC));
            Console.WriteLine(String.Format("MOD: {0}", MOD));

        }

        /// <summary>
        /// Converts one hex digit. Only lowercase a-f are matched; uppercase or any other character
        /// gives 0. The readback text is formatted in lowercase, so saved files parse.
        /// </summary>
        private static int hex_char_to_int(string hex_char)
        {
            int hex_int;

            switch (hex_char)
            {

                case "0": hex_int = 0; break;
                case "1": hex_int = 1; break;
                case "2": hex_int = 2; break;
                case "3": hex_int = 3; break;
                case "4": hex_int = 4; break;
                case "5": hex_int = 5; break;
                case "6": hex_int = 6; break;
                case "7": hex_int = 7; break;
                case "8": hex_int = 8; break;
                case "9": hex_int = 9; break;
                case "a": hex_int = 10; break;
                case "b": hex_int = 11; break;
                case "c": hex_int = 12; break;
                case "d": hex_int = 13; break;
                case "e": hex_int = 14; break;
                case "f": hex_int = 15; break;
                default: hex_int = 0; break;
            }

            return hex_int;
        }



        /// <summary>
        /// Outputs of hex_parse. Callers read them right after each call, before the next call
        /// replaces them.
        /// </summary>
        public static int temp_address;
        public static int temp_data;


        /// <summary>
        /// Replays a saved register file from the device_save_states folder under the working
        /// directory. The name comes from textBox_textfile, or the default when that box is empty.
        /// GetFiles throws if the folder is missing. It returns activity_bool, which stays false.
        /// </summary>
        private static bool load_device_states(string device)
        {
            Console.WriteLine(String.Format("Entering load_devices routine"));

            string[] textFiles;
            string[] file_array=null;
            string file_path;
		    bool activity_bool=false;

            Console.WriteLine("the current directory is " + Directory.GetCurrentDirectory());

            textFiles = Directory.GetFiles(Path.Combine(Directory.GetCurrentDirectory(), "device_save_states"), "*.txt");
            Console.WriteLine("the number of .txt files in the dir is {0}", textFiles.Length);
                                                                                                                                                                                                                                                                        
            if (mainform.textBox_textfile.Text.Length>0) file_path = mainform.textBox_textfile.Text; else file_path = "ADRF6720_REGs_Saved";

            Console.WriteLine("the correct file is {0}", file_path);

            for (int i = 0; i < textFiles.Length; i++)
            {
                // An exact string match on the full path, so a name typed with different letter
                // case finds no file and nothing is written.
                if (textFiles[i] == Path.Combine(Directory.GetCurrentDirectory(), "device_save_states", file_path + ".txt"))
                {

                    Console.WriteLine("the correct file is {0}", textFiles[i]);
                    file_array = System.IO.File.ReadAllLines(textFiles[i]);

                    for (int j = 2; j < file_array.Length; j++) //start at 3rd line starting at 0 to avoid tie info
                    {
                        hex_parse(file_array[j]);//takes flush_string and returns temp_address and temp_data
                        mainform.textbox_Address.Text = String.Format("{0}", temp_address);
                        mainform.textbox_write_Data.Text = String.Format("{0}", temp_data);
                        Write_Click(null, null);  //call the button click write routine 
                    }
                    //load the pfd_freq
                    char[] delims = new[] { ':' };
                    string[] temp_pfd_freq_array = file_array[1].Split(delims);


                    mainform.textBox_pfd_freq.Text = temp_pfd_freq_array[1];
                    pfd_freq = System.Convert.ToDouble(temp_pfd_freq_array[1]);

                    //re-write 0x02,0x03,0x04
                    Console.WriteLine(String.Format("re-writing to reg2,3,4"));
                    hex_parse(file_array[3]);//takes flush_string and returns temp_address and temp_data
                    mainform.textbox_Address.Text = String.Format("{0}", temp_address);
                    mainform.textbox_write_Data.Text = String.Format("{0}", temp_data);
                    Write_Click(null, null);  //call the button click write routine 

                    hex_parse(file_array[4]);//takes flush_string and returns temp_address and temp_data
                    mainform.textbox_Address.Text = String.Format("{0}", temp_address);
                    mainform.textbox_write_Data.Text = String.Format("{0}", temp_data);
                    Write_Click(null, null);  //call the button click write routine 

                    hex_parse(file_array[5]);//takes flush_string and returns temp_address and temp_data
                    mainform.textbox_Address.Text = String.Format("{0}", temp_address);
                    mainform.textbox_write_Data.Text = String.Format("{0}", temp_data);
                    Write_Click(null, null);  //call the button click write routine 

                    Console.WriteLine(String.Format("Leaving load_devices routine to go to button_dut_to_gui routine"));
                    // The readback runs while read_back_file is still true, so handlers it raises
                    // leave registers 2-4 as loaded.
                    button_dut_to_gui_Click(null, null);

                    
                }
            }


            return (activity_bool);
        }

        private static void save_device_states(string device)
        {
            string[] temp_array=null;
            string[] file_array = new string[110];
            temp_array = System.IO.File.ReadAllLines("./device_save_states/template.txt");
            for (int i = 0; i < temp_array.Length; i++) Console.WriteLine(temp_array[i]);
            Console.WriteLine("device is {0}",device);

            DateTime now = DateTime.Now;
            file_array[0] = "ADRF6720:" + now;
            file_array[1] = "PFD Freq:" + mainform.textBox_pfd_freq.Text;
            
            // The readback refreshes every textBox_read_ field used below, so the file reflects
            // the chip rather than earlier reads.
            button_dut_to_gui_Click(null, null);

            file_array[2] = "0x01:" + mainform.textBox_read_0x01.Text;
            file_array[3] = "0x02:" + mainform.textBox_read_0x02.Text;
            file_array[4] = "0x03:" + mainform.textBox_read_0x03.Text;
            file_array[5] = "0x04:" + mainform.textBox_read_0x04.Text;
            file_array[6] = "0x10:" + mainform.textBox_read_0x10.Text;
            file_array[7] = "0x20:" + mainform.textBox_read_0x20.Text;
            file_array[8] = "0x21:" + mainform.textBox_read_0x21.Text;
            file_array[9] = "0x22:" + mainform.textBox_read_0x22.Text;
            file_array[10] = "0x30:" + mainform.textBox_read_0x30.Text;
            file_array[11] = "0x31:" + mainform.textBox_read_0x31.Text;
            file_array[12] = "0x32:" + mainform.textBox_read_0x32.Text;
            file_array[13] = "0x33:" + mainform.textBox_read_0x33.Text;
            file_array[14] = "0x40:" + mainform.textBox_read_0x40.Text;
            file_array[15] = "0x42:" + mainform.textBox_read_0x42.Text;
            file_array[16] = "0x43:" + mainform.textBox_read_0x43.Text;
            file_array[17] = "0x44:" + mainform.textBox_read_0x44.Text;
            file_array[18] = "0x45:" + mainform.textBox_read_0x45.Text;
            file_array[19] = "0x46:" + mainform.textBox_read_0x46.Text;
            file_array[20] = "0x47:" + mainform.textBox_read_0x47.Text;
            file_array[21] = "0x48:" + mainform.textBox_read_0x48.Text;
            file_array[22] = "0x49:" + mainform.textBox_read_0x49.Text;
            file_array[23] = "0x60:" + mainform.textBox_read_0x60.Text;


            string file_path;
            if (mainform.textBox_textfile.Text.Length > 0) file_path = mainform.textBox_textfile.Text; else file_path = "ADRF6720_REGs_Saved";
            StreamWriter stream;

            // CreateText replaces any existing file of that name.
            stream = System.IO.File.CreateText("./device_save_states/" + file_path + ".txt");
            for (int i = 0; i < 24; i++)
            {
                // This overload treats the line as a composite format string with two arguments.
                // The lines contain no braces, so each is written unchanged.
                stream.WriteLine(file_array[i], 0, 10000);
            }

            stream.Close();
        }
        /// <summary>
        /// Decodes a saved line at fixed positions: characters 2-3 are the address and 7-10 the
        /// data. For example, "0x22:0x3a80" gives address 34 and data 3*4096 + 10*256 + 8*16 + 0 =
        /// 14976. A line shorter than 11 characters makes Substring throw.
        /// </summary>
        private static void hex_parse(string parse_string)
        {

            int temp_Address1 = hex_char_to_int(parse_string.Substring(2, 1));
            int temp_Address0 = hex_char_to_int(parse_string.Substring(3, 1));


            int temp_Data3 = hex_char_to_int(parse_string.Substring(7, 1));
            int temp_Data2 = hex_char_to_int(parse_string.Substring(8, 1));
            int temp_Data1 = hex_char_to_int(parse_string.Substring(9, 1));
            int temp_Data0 = hex_char_to_int(parse_string.Substring(10, 1));


            temp_address = 16*temp_Address1 + temp_Address0;
            temp_data = 4096*temp_Data3 + 256*temp_Data2 + 16*temp_Data1 + temp_Data0;

        }

    }
}
