/*
 * Produces a hardware identifier string. Read opens a physical disk and asks its driver for a
 * version. If IDE devices are reported, it sends an identify command and takes the serial number
 * out of the returned 512-byte block. ReadHDSN calls Read for drive 0, and when Read returns the
 * "Hard Disk Error" sentinel it falls back to the MAC address of the first IP-enabled adapter
 * found through WMI. The structs mirror native layouts passed by reference to DeviceIoControl, so
 * their field order and array sizes fix the byte offsets the native side sees.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Management;

namespace SYRAVIO.DalvoLin.ConnectAppServer
{
    /// <summary>
    /// Holds static helpers only, so nothing is kept between calls.
    /// </summary>
    class IDE
    {
        const uint GENERIC_READ = 0x80000000;
        const uint GENERIC_WRITE = 0x40000000;
        const uint FILE_SHARE_READ = 0x00000001;
        const uint FILE_SHARE_WRITE = 0x00000002;
        const uint OPEN_EXISTING = 3;
        /// <summary>
        /// CreateFile's failure value expressed as an unsigned handle, because the import returns
        /// uint.
        /// </summary>
        const uint INVALID_HANDLE_VALUE = 0xFFFFFFFF;
        const uint DFP_GET_VERSION = 0x00074080;
        const int IDE_ATAPI_IDENTIFY = 0xA1;
        const int IDE_ATA_IDENTIFY = 0xEC;
        internal struct GETVERSIONOUTPARAMS
        {
            public byte bVersion;      // Binary driver version.
            public byte bRevision;     // Binary driver revision.
            public byte bReserved;     // Not used.
            public byte bIDEDeviceMap; // Bit map of IDE devices.
            public uint fCapabilities; // Bit mask of driver capabilities.
            // ReSharper disable InconsistentNaming
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public uint[] dwReserved;  // For future use.
            // ReSharper restore InconsistentNaming
        }


        [DllImport("kernel32.dll")]
        static extern int CloseHandle(
         uint hObject);

        /// <summary>
        /// Overload used for DFP_RECEIVE_DRIVE_DATA, where both buffers are marshaled by reference
        /// as structs.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern int DeviceIoControl(
         uint hDevice,
         uint dwIoControlCode,
         ref SENDCMDINPARAMS lpInBuffer,
         int nInBufferSize,
         ref SENDCMDOUTPARAMS lpOutBuffer,
         int nOutBufferSize,
         ref uint lpbytesReturned,
         int lpOverlapped);

        /// <summary>
        /// Overload used for DFP_GET_VERSION, which has no input buffer, so the input pointer and
        /// size are passed as 0.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern int DeviceIoControl(
         uint hDevice,
         uint dwIoControlCode,
         int lpInBuffer,
         int nInBufferSize,
         ref GETVERSIONOUTPARAMS lpOutBuffer,
         int nOutBufferSize,
         ref uint lpbytesReturned,
         int lpOverlapped);

        /// <summary>
        /// The security attributes and template handle are passed as 0.
        /// </summary>
        [DllImport("kernel32.dll")]
        static extern uint CreateFile(
         string lpFileName,
         uint dwDesiredAccess,
         uint dwShareMode,
         int lpSecurityAttributes,
         uint dwCreationDisposition,
         uint dwFlagsAndAttributes,
         int hTemplateFile
        );

        /// <summary>
        /// Register values handed to the drive with the identify command, which Read fills in
        /// before the call.
        /// </summary>
        internal struct IDEREGS
        {
            public byte bFeaturesReg;
            public byte bSectorCountReg;
            public byte bSectorNumberReg;
            public byte bCylLowReg;
            public byte bCylHighReg;
            public byte bDriveHeadReg;
            public byte bCommandReg;
            public byte bReserved;
        }

        // ReSharper disable InconsistentNaming

        internal struct SENDCMDINPARAMS
        {
            public uint cBufferSize;
            public IDEREGS irDriveRegs;
            public byte bDriveNumber;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] bReserved;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public uint[] dwReserved;

            /// <summary>
            /// A one-byte placeholder for the data area, which adds one byte to Marshal.SizeOf of
            /// the input.
            /// </summary>
            public byte bBuffer;
        }

        internal struct DRIVERSTATUS
        {
            public byte bDriverError;
            public byte bIDEStatus;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] bReserved;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public uint[] dwReserved;
        }

        internal struct SENDCMDOUTPARAMS
        {
            public uint cBufferSize;
            public DRIVERSTATUS DriverStatus;

            /// <summary>
            /// Holds 512 bytes of identify data plus one, and Read takes only bytes 20 to 39 of it.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512 + 1)]
            public byte[] bBuffer;
        }

        /// <summary>
        /// Gives the layout of the identify block. Seven words plus three vendor words place the
        /// 20-character serial number at words 10 to 19, the same range Read's loop copies byte by
        /// byte.
        /// </summary>
        internal struct IDSECTOR
        {
            public ushort wGenConfig;
            public ushort wNumCyls;
            public ushort wReserved;
            public ushort wNumHeads;
            public ushort wBytesPerTrack;
            public ushort wBytesPerSector;
            public ushort wSectorsPerTrack;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public ushort[] wVendorUnique;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
            public string sSerialNumber;
            public ushort wBufferType;
            public ushort wBufferSize;
            public ushort wECCSize;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string sFirmwareRev;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 40)]
            public string sModelNumber;
            public ushort wMoreVendorUnique;
            public ushort wDoubleWordIO;
            public ushort wCapabilities;
            public ushort wReserved1;
            public ushort wPIOTiming;
            public ushort wDMATiming;
            public ushort wBS;
            public ushort wNumCurrentCyls;
            public ushort wNumCurrentHeads;
            public ushort wNumCurrentSectorsPerTrack;
            public uint ulCurrentSectorCapacity;
            public ushort wMultSectorStuff;
            public uint ulTotalAddressableSectors;
            public ushort wSingleWordDMA;
            public ushort wMultiWordDMA;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
            public byte[] bReserved;
        }

        internal struct SRB_IO_CONTROL
        {
            public uint HeaderLength;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 8)]
            public string Signature;

            public uint Timeout;
            public uint ControlCode;
            public uint ReturnCode;
            public uint Length;
        }


        private const uint DFP_RECEIVE_DRIVE_DATA = 0x0007c088;
        /// <summary>
        /// Written into cBufferSize as the expected size of the identify reply.
        /// </summary>
        private const int IDENTIFY_BUFFER_SIZE = 512;

        /// <summary>
        /// Returns the trimmed serial of the given drive number. It returns "Hard Disk Error" when
        /// the handle, the version query or the identify call fails, and throws
        /// NotSupportedException off Windows NT.
        /// </summary>
        private static string Read(byte drive)
        {
            OperatingSystem osn = Environment.OSVersion;
            if (osn.Platform != PlatformID.Win32NT)
                throw new NotSupportedException("仅支持WindowsNT/2000/XP");
            // Drive 0 gives \\.\PhysicalDrive0.
            string physicalDrive = @"\\.\PhysicalDrive" + drive;
            uint disk = CreateFile(physicalDrive,
                                   GENERIC_READ | GENERIC_WRITE,
                                   FILE_SHARE_READ | FILE_SHARE_WRITE,
                                   0,
                                   OPEN_EXISTING,
                                   0, 0);

            // No handle was opened on this path, so it returns without calling CloseHandle.
            if (disk == INVALID_HANDLE_VALUE)
                return "Hard Disk Error";
            var version = new GETVERSIONOUTPARAMS();
            uint bytesReturned = 0;

            // Both tests must pass: the version call must succeed and the device map must be
            // nonzero. Otherwise the handle is closed below and the sentinel is returned.
            if (0 !=
                DeviceIoControl(disk,
                                DFP_GET_VERSION,
                                0, 0,
                                ref version,
                                Marshal.SizeOf(version),
                                ref bytesReturned, 0) && version.bIDEDeviceMap > 0)
            {
                var cmdInParams = new SENDCMDINPARAMS();
                var cmdOutParams = new SENDCMDOUTPARAMS();
                // Because >> binds tighter than &, this is (map >> drive) & 0x10. For drive 0 it
                // tests bit 4 of the map, choosing the ATAPI identify command when the bit is set
                // and the ATA one when it is clear.
                byte bIDCmd = (byte)(((version.bIDEDeviceMap >> drive & 0x10) != 0)
                                    ? IDE_ATAPI_IDENTIFY
                                    : IDE_ATA_IDENTIFY);

                cmdInParams.cBufferSize = IDENTIFY_BUFFER_SIZE;

                cmdInParams.irDriveRegs.bFeaturesReg = 0;
                cmdInParams.irDriveRegs.bSectorCountReg = 1;
                cmdInParams.irDriveRegs.bCylLowReg = 0;
                cmdInParams.irDriveRegs.bCylHighReg = 0;

                // Drive 0 gives 0xA0 here. Drive 1 adds (1 & 1) << 4 = 0x10 to give 0xB0, so even
                // drive numbers give 0xA0 and odd ones 0xB0.
                cmdInParams.irDriveRegs.bDriveHeadReg = (byte)(0xA0
                                                              | ((drive & 1) << 4));

                cmdInParams.irDriveRegs.bCommandReg = bIDCmd;
                cmdInParams.bDriveNumber = drive;

                if (0 !=
                    DeviceIoControl(disk,
                                    DFP_RECEIVE_DRIVE_DATA,
                                    ref cmdInParams,
                                    Marshal.SizeOf(cmdInParams),
                                    ref cmdOutParams,
                                    Marshal.SizeOf(cmdOutParams),
                                    ref bytesReturned, 0))
                {
                    var sb = new StringBuilder();

                    // Each of words 10 to 19 stores its two characters in swapped order, so the
                    // odd byte is appended before the even one: i = 10 appends byte 21, then byte
                    // 20. This yields at most 20 characters, since AddIDEChar drops any outside
                    // its range.
                    for (int i = 10; i < 20; i++)
                    {
                        AddIDEChar(ref sb, ((char)cmdOutParams.bBuffer[i * 2 + 1]));
                        AddIDEChar(ref sb, ((char)cmdOutParams.bBuffer[i * 2]));
                    }


                    CloseHandle(disk);
                    // Trim strips padding spaces. A serial made only of dropped or space
                    // characters comes back as an empty string, not the sentinel, so ReadHDSN then
                    // does not fall back to the MAC.
                    return sb.ToString().Trim();
                }
            }
            CloseHandle(disk);
            return "Hard Disk Error";
        }

        public static string ReadHDSN()
        {
            try
            {
                // Only the exact sentinel string triggers the MAC fallback. Any exception from
                // Read, including NotSupportedException, lands in the catch and returns the
                // sentinel without trying the MAC.
                string sHardSn = Read(0);
                if (sHardSn == "Hard Disk Error")
                {
                    return ReadMac();
                }
                else
                {
                    return sHardSn;
                }
            }
            catch
            {
                return "Hard Disk Error";
            }
        }



        private static void AddIDEChar(ref StringBuilder s, char ch)
        {
            // Keeps characters from 26 through 126. NUL and other low control bytes are skipped,
            // as is anything from 127 up.
            if (ch > 25 && ch < 127) 
                s.Append((char)ch);
        }


        /// <summary>
        /// 取得第一个启用IP的网卡MAC地址
        /// </summary> 
        private static string ReadMac()
        {
            try
            {
                string sMac = "";
                // Takes the MacAddress of the first enumerated adapter whose IPEnabled is true, in
                // whatever order WMI returns them.
                ManagementClass mgmtClass = new ManagementClass("Win32_NetworkAdapterConfiguration");
                ManagementObjectCollection objCol = mgmtClass.GetInstances();
                foreach (ManagementObject objMO in objCol)
                {
                    if ((bool)objMO["IPEnabled"])
                    {
                        sMac = objMO["MacAddress"].ToString();
                        // Each visited object is disposed, including the matching one after its
                        // address has been copied out as a string.
                        objMO.Dispose();
                        break;
                    }
                    objMO.Dispose();
                }
                // With no IP-enabled adapter sMac stays empty and the error string is returned,
                // and any WMI failure reaches the catch with the same result.
                if (sMac == "")
                    return "MAC_Address_Error";
                return sMac;
            }
            catch
            {
                return "MAC_Address_Error";               
            }
        }
        // ReSharper restore InconsistentNaming
    }
}
