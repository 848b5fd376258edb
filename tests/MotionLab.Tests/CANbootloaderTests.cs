using System;
using System.IO;
using CANbootloaderNetLib;
using Xunit;

namespace MotionLab.Tests
{
    public class CANbootloaderTests
    {
        static readonly cCANbootloaderNetLibBaseClass Lib = cCANbootloaderNetLibBaseClass.Instance;

        /// <summary>
        /// Each test opens its own interface and gets the handle back through the ref argument; it
        /// is closed again by the caller.
        /// </summary>
        static int Open()
        {
            var parameters = new sBootloaderParameters { uiBootID = 776, uiEraseID = 778, uiReadID = 777, uiWriteID = 779,
                uiCheckSumID = 780, uiRunID = 781, uiNodeID = 1, bUseID = true,
                ulBootloaderStartAddress = 0x54000, ulBootloaderEndAddress = 0x55BFE };
            Lib.cblNetInitCANBootloader(ref parameters);
            int handle = 0;
            Lib.cblNetOpenCANInterface(ECANFormat.Can20A, ECANInterface.KVaser, 0, 0, ECANBaudrate.BRate_1M, ref handle);
            return handle;
        }

        static cMCUMemoryZone Zone()
        {
            // A row is 128 instructions, so 256 addresses at 2 per instruction and 512 bytes at 4
            // per instruction. A sector of 8 rows is 4096 bytes. The zone ends at the same address
            // as the bootloader range.
            return new cMCUMemoryZone { ulStartAddress = 0, ulEndAddress = 0x55BFE, iInstructionsxRow = 128,
                iRowsxSector = 8, iAddressesxInstruction = 2, iBytesxInstruction = 4 };
        }

        [Fact]
        public void FirmwareUpdateSequenceEndsWithEqualChecksums()
        {
            string hex = Path.GetTempFileName();
            // Intel HEX records: four data bytes at 0, an extended linear address record, then two
            // data bytes at offset 0x10, then end of file.
            File.WriteAllLines(hex, new[] { ":0400000001020304F2", ":02000004000AF0", ":0200100055AAEF", ":00000001FF" });
            int handle = Open();
            // The interface is closed and the temp file deleted even when an assertion fails.
            try
            {
                Lib.cblNetSendSWReset(handle, 1);
                Lib.cblNetMCUConnect(handle, 10000, Zone(), null, null);
                Lib.cblNetLoadHexFile(handle, hex);
                Lib.cblNetUploadCode(handle, true, false, false);
                ulong host = 0, mcu = 0;
                Lib.cblNetComputeHostChecksum(handle, ref host);
                Lib.cblNetComputeMCUChecksum(handle, ref mcu);
                // The host checksum is the plain sum of the data bytes: 1 + 2 + 3 + 4 + 0x55 +
                // 0xAA = 265.
                Assert.Equal(1UL + 2 + 3 + 4 + 0x55 + 0xAA, host);
                Assert.Equal(host, mcu);
                Lib.cblNetRunMCU(handle);
            }
            finally
            {
                Lib.cblNetCloseCANInterface(handle);
                File.Delete(hex);
            }
        }

        [Fact]
        public void ErrorsComeBackAsTheTextsCallersMatch()
        {
            int handle = Open();
            // Callers match these exact texts, so the "<library>. Error in <method>: <code>"
            // format must not change.
            var missing = Assert.Throws<Exception>(() => Lib.cblNetLoadHexFile(handle, "/no/such/firmware.hex"));
            Assert.StartsWith("CANbootloaderNetLib. Error in cblNetLoadHexFile: ", missing.Message);
            var upload = Assert.Throws<Exception>(() => Lib.cblNetUploadCode(handle, true, false, false));
            Assert.Equal("CANbootloaderNetLib. Error in cblNetUploadCode: -6", upload.Message);
            var connect = Assert.Throws<Exception>(() => Lib.cblNetMCUConnect(handle, 10000, null, null, null));
            Assert.Equal("CANbootloaderNetLib. Error in cblNetMCUConnect: -4", connect.Message);
            Lib.cblNetCloseCANInterface(handle);
            // A second close reports code -2 under the MCLNETAPI prefix, not the bootloader
            // library's prefix.
            var close = Assert.Throws<Exception>(() => Lib.cblNetCloseCANInterface(handle));
            Assert.Equal("MCLNETAPI. Error in cblNetCloseCANInterface: -2", close.Message);
        }
    }
}
