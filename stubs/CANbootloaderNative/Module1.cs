// Stand-in for the CAN bootloader's native API (the cbl* entry points of Module1) and the drive's
// bootloader behind the CAN adapter. It is no device driver: it keeps per handle the image that
// cblLoadHEXFile reads from an Intel HEX file and the image that cblUploadCode writes to the
// "MCU", so that the host and MCU checksums agree when the upload is whole.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

/// <summary>A memory zone as the native API takes it.</summary>
public struct TMCUMemoryZone
{
    public int ulStartAddress;
    public int ulEndAddress;
    public int iInstructionsxRow;
    public int iRowsxSector;
    public int iAddressesxInstruction;
    public int iBytesxInstruction;
}

public static unsafe class Module1
{
    // Result codes of the native API: 0 is success.
    const int OK = 0;
    const int ERR_HANDLE = -2;
    const int ERR_NOT_INITIALIZED = -3;
    const int ERR_TIMEOUT = -4;
    const int ERR_HEX_FILE = -5;
    const int ERR_UPLOAD = -6;

    class Session
    {
        public bool Connected;
        public SortedDictionary<uint, byte> Host;
        public SortedDictionary<uint, byte> Mcu = new SortedDictionary<uint, byte>();
    }

    static readonly Dictionary<int, Session> _sessions = new Dictionary<int, Session>();
    static bool _initialized;
    static int _nextHandle = 1;

    public static int cblInitCANBootloader(uint uiBootID, uint uiEraseID, uint uiReadID, uint uiWriteID, uint uiNodeID,
        uint uiCheckSumID, uint uiRunID, [MarshalAs(UnmanagedType.U1)] bool bUseID, uint ulBootloaderStartAddress, uint ulBootloaderEndAddress)
    {
        _initialized = true;
        return OK;
    }

    /// <summary>Format 0..1, interface 0..3, baud rate 0..8 as the managed library maps them.</summary>
    public static int cblOpenCANInterface(uint uiCANFormat, uint uiCANInterface, int iCANChannel, int iCANNet, uint uiBaudRate, int* piCANInterfaceHandle)
    {
        if (!_initialized)
            return ERR_NOT_INITIALIZED;
        *piCANInterfaceHandle = _nextHandle;
        _sessions[_nextHandle++] = new Session();
        return OK;
    }

    public static int cblCloseCANInterface(int iCANInterfaceHandle)
    {
        return _sessions.Remove(iCANInterfaceHandle) ? OK : ERR_HANDLE;
    }

    public static int cblGetCANInterfaceStatus(int iCANInterfaceHandle)
    {
        return Get(iCANInterfaceHandle) != null ? OK : ERR_HANDLE;
    }

    public static int cblResetCAN(int iCANInterfaceHandle)
    {
        return Get(iCANInterfaceHandle) != null ? OK : ERR_HANDLE;
    }

    public static int cblSendSWReset(int iCANInterfaceHandle, uint uiNodeID)
    {
        return Get(iCANInterfaceHandle) != null ? OK : ERR_HANDLE;
    }

    /// <summary>The bootloader answers when the main zone has a range; the other zones may be empty.</summary>
    public static int cblMCUConnect(int iCANInterfaceHandle, uint uiConnectionTimeout, TMCUMemoryZone* ptMemoryZone,
        TMCUMemoryZone* ptReservedMemoryZone, TMCUMemoryZone* ptEEPROMMemoryZone)
    {
        Session s = Get(iCANInterfaceHandle);
        if (s == null)
            return ERR_HANDLE;
        if ((uint)ptMemoryZone->ulEndAddress <= (uint)ptMemoryZone->ulStartAddress)
            return ERR_TIMEOUT;
        s.Connected = true;
        return OK;
    }

    /// <summary>Reads an Intel HEX file (records 00, 01, 02, 04) into the host image.</summary>
    public static int cblLoadHEXFile(int iCANInterfaceHandle, sbyte* pHEXFile)
    {
        Session s = Get(iCANInterfaceHandle);
        if (s == null)
            return ERR_HANDLE;
        string path = new string(pHEXFile);
        if (!File.Exists(path))
            return ERR_HEX_FILE;
        var image = new SortedDictionary<uint, byte>();
        uint upper = 0;
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0)
                continue;
            if (line[0] != ':' || line.Length < 11 || line.Length % 2 == 0)
                return ERR_HEX_FILE;
            byte[] rec = new byte[(line.Length - 1) / 2];
            for (int i = 0; i < rec.Length; i++)
                rec[i] = Convert.ToByte(line.Substring(1 + 2 * i, 2), 16);
            byte sum = 0;
            foreach (byte b in rec)
                sum += b;
            if (sum != 0 || rec[0] != rec.Length - 5)
                return ERR_HEX_FILE;
            uint offset = (uint)(rec[1] << 8 | rec[2]);
            switch (rec[3])
            {
                case 0x00:
                    for (int i = 0; i < rec[0]; i++)
                        image[upper + offset + (uint)i] = rec[4 + i];
                    break;
                case 0x01:
                    s.Host = image;
                    return OK;
                case 0x02:
                    upper = (uint)(rec[4] << 8 | rec[5]) << 4;
                    break;
                case 0x04:
                    upper = (uint)(rec[4] << 8 | rec[5]) << 16;
                    break;
            }
        }
        return ERR_HEX_FILE;
    }

    /// <summary>Erases the MCU's flash and writes the loaded image into it.</summary>
    public static int cblUploadCode(int iCANInterfaceHandle, [MarshalAs(UnmanagedType.U1)] bool bUpdateFlash,
        [MarshalAs(UnmanagedType.U1)] bool bUpdateEEPROM, [MarshalAs(UnmanagedType.U1)] bool bUpdateConfigs)
    {
        Session s = Get(iCANInterfaceHandle);
        if (s == null)
            return ERR_HANDLE;
        if (!s.Connected || s.Host == null)
            return ERR_UPLOAD;
        if (bUpdateFlash)
        {
            s.Mcu.Clear();
            foreach (var cell in s.Host)
                s.Mcu[cell.Key] = cell.Value;
        }
        return OK;
    }

    public static int cblComputeHostChecksum(int iCANInterfaceHandle, ulong* pulChecksum)
    {
        Session s = Get(iCANInterfaceHandle);
        if (s == null)
            return ERR_HANDLE;
        if (s.Host == null)
            return ERR_HEX_FILE;
        *pulChecksum = Checksum(s.Host);
        return OK;
    }

    public static int cblComputeMCUChecksum(int iCANInterfaceHandle, ulong* pulChecksum)
    {
        Session s = Get(iCANInterfaceHandle);
        if (s == null)
            return ERR_HANDLE;
        if (!s.Connected)
            return ERR_TIMEOUT;
        *pulChecksum = Checksum(s.Mcu);
        return OK;
    }

    public static int cblRunMCU(int iCANInterfaceHandle)
    {
        Session s = Get(iCANInterfaceHandle);
        if (s == null)
            return ERR_HANDLE;
        if (!s.Connected)
            return ERR_TIMEOUT;
        s.Connected = false;
        return OK;
    }

    static ulong Checksum(SortedDictionary<uint, byte> image)
    {
        ulong sum = 0;
        foreach (var cell in image)
            sum += cell.Value;
        return sum;
    }

    static Session Get(int handle)
    {
        Session s;
        return _sessions.TryGetValue(handle, out s) ? s : null;
    }
}
