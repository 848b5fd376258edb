/*
 * Holds one MCU memory zone's address bounds and layout counts, copied field by field into a
 * native struct when connecting.
 */
using System;
 
namespace CANbootloaderNetLib
{

    public class cMCUMemoryZone
    {
        public UInt32 ulStartAddress;
        public UInt32 ulEndAddress;
        public int iInstructionsxRow;
        public int iRowsxSector;
        public int iAddressesxInstruction;
        public int iBytesxInstruction;

        public cMCUMemoryZone()
        {
        }
    }
}
