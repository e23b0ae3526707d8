/*
 * Builds the main window's controls and fills its numeric drop-downs so each item's text equals
 * its index, which lets handlers and readback treat SelectedIndex as the field value.
 */
using System.Linq;
using System.Windows.Forms;

namespace ADRF6720
{
    public partial class Form1 : Form
    {
        public Form1()
        {
            // Must run first: the combo boxes filled below are created here.
            InitializeComponent();

            // The numeric lists: each item's text is its index, up to the highest index that the
            // readback or the list's own handler selects.
            ComboBox[] lists = { combobox_cscale, combobox_bleed, combobox_vco_sel, combobox_VCO_LDO_R2SEL, combobox_VCO_LDO_R4SEL,
                combobox_bal_cin_1, combobox_bal_cout_1, combobox_MOD_CDAC, combobox_MOD_RDAC, combobox_ILO, combobox_QLO,
                combobox_POLi, combobox_POLq, combobox_DCOFFI, combobox_DCOFFQ, combobox_clk_edge, combobox_cpctrl,
                combobox_abldly, combobox_dith_en, combobox_dith_mag, combobox_dith_val, combobox_sdm_divd_clr,
                combobox_BANDCAL, combobox_BAND, combobox_VCO_BAND_SRC, combobox_VTUNE_CTRL, comboBox_VTUNE_DAC_OFFSET,
                comboBox_VTUNE_DAC_SLOPE, combobox_SCAN_EN };
            // counts[i] belongs to lists[i], so both arrays must keep one order and length;
            // dith_val gets 4096 + 1550 = 5646 items.
            int[] counts = { 4, 64, 5, 16, 16, 16, 16, 64, 128, 16, 16, 4, 4, 256, 256, 4, 5, 4, 2, 4, 4096 + 1550, 2, 2, 128, 2, 4, 512, 32, 2 };
            for (int i = 0; i < lists.Length; i++)
            {
                lists[i].Items.AddRange(Enumerable.Range(0, counts[i]).Select(n => n.ToString()).ToArray());
            }
        }
    }
}
