// Stand-in for Cypress's CyUSB library and for the hardware behind it: a Cypress FX2 USB bridge
// with the ADRF6720 on its serial port. Neither the library nor the board can be had here, so this
// holds only the members that the register tool calls, written from those calls. The bridge answers
// the tool's vendor request 0xB0 from a register file that lasts as long as the process, and traces
// every control transfer on standard error so that a run shows what reached the chip.
using System;
using System.Globalization;
using System.IO;

namespace CyUSB
{
    /// <summary>USB request-type values (bmRequestType bits) and the device-class selector.</summary>
    public static class CyConst
    {
        public const byte DEVICES_CYUSB = 0x01;
        public const byte DIR_TO_DEVICE = 0x00;
        public const byte DIR_FROM_DEVICE = 0x80;
        public const byte TGT_DEVICE = 0x00;
        public const byte REQ_VENDOR = 0x40;
    }

    /// <summary>The devices on the bus: here, only the FX2 bridge at VID 0x0456, PID 0x7050.</summary>
    public class USBDeviceList
    {
        static readonly CyFX2Device bridge = new CyFX2Device();

        public event EventHandler DeviceAttached;
        public event EventHandler DeviceRemoved;

        public USBDeviceList(byte deviceMask)
        {
        }

        public CyFX2Device this[int vid, int pid]
        {
            get { return vid == 0x0456 && pid == 0x7050 ? bridge : null; }
        }
    }

    /// <summary>The FX2 bridge: its 8051 reset line, its RAM and its control endpoint.</summary>
    public class CyFX2Device
    {
        readonly byte[] ram = new byte[0x10000];
        bool heldInReset;

        public CyControlEndPoint ControlEndPt { get; private set; }

        public CyFX2Device()
        {
            ControlEndPt = new CyControlEndPoint(this);
        }

        internal bool Running { get { return !heldInReset; } }

        /// <summary>1 holds the 8051 in reset, 0 lets it run.</summary>
        public bool Reset(int hold)
        {
            heldInReset = hold == 1;
            return true;
        }

        /// <summary>
        /// Loads an Intel HEX file into the bridge's RAM. False for a missing file, a line that is
        /// not a record, or a record whose checksum fails.
        /// </summary>
        public bool LoadExternalRam(string fileName)
        {
            if (!File.Exists(fileName)) return false;
            foreach (string line in File.ReadAllLines(fileName))
            {
                string record = line.Trim();
                if (record.Length == 0) continue;
                if (record[0] != ':' || record.Length < 11 || record.Length % 2 == 0) return false;
                byte[] bytes = new byte[(record.Length - 1) / 2];
                for (int i = 0; i < bytes.Length; i++)
                {
                    if (!byte.TryParse(record.Substring(1 + 2 * i, 2), NumberStyles.HexNumber, null, out bytes[i])) return false;
                }
                int count = bytes[0];
                if (bytes.Length != count + 5) return false;
                int sum = 0;
                foreach (byte b in bytes) sum += b;
                if ((sum & 0xff) != 0) return false;
                int type = bytes[3];
                if (type == 1) break;
                int address = bytes[1] * 256 + bytes[2];
                if (address + count > ram.Length) return false;
                if (type == 0) Array.Copy(bytes, 4, ram, address, count);
            }
            Console.Error.WriteLine("FX2 RAM loaded from {0}", fileName);
            return true;
        }
    }

    /// <summary>
    /// Endpoint 0. The firmware answers vendor request 0xB0: to the device it stores Index as the
    /// 16-bit register at address Value; from the device it returns that register, high byte first.
    /// </summary>
    public class CyControlEndPoint
    {
        static readonly ushort[] registers = new ushort[0x10000];
        readonly CyFX2Device device;

        public byte Direction { get; set; }
        public byte Target { get; set; }
        public byte ReqType { get; set; }
        public byte ReqCode { get; set; }
        public ushort Value { get; set; }
        public ushort Index { get; set; }

        internal CyControlEndPoint(CyFX2Device device)
        {
            this.device = device;
        }

        public bool XferData(ref byte[] buf, ref int len)
        {
            bool toDevice = Direction == CyConst.DIR_TO_DEVICE;
            if (!device.Running || ReqType != CyConst.REQ_VENDOR || ReqCode != 0xB0 || (!toDevice && len < 2))
            {
                Console.Error.WriteLine("FX2 refused request 0x{0:x2} (type 0x{1:x2})", ReqCode, ReqType);
                return false;
            }
            if (toDevice)
            {
                registers[Value] = Index;
            }
            else
            {
                buf[0] = (byte)(registers[Value] >> 8);
                buf[1] = (byte)registers[Value];
            }
            Console.Error.WriteLine("FX2 {0} address {1} (0x{1:x2}) data 0x{2:x4}", toDevice ? "write" : "read", Value, registers[Value]);
            return true;
        }
    }
}
