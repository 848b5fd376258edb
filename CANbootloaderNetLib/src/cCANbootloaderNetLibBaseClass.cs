/*
 * Wraps a native CAN bootloader API behind one shared instance: each public method forwards its
 * arguments to the matching Module1 function and turns any nonzero result code into an Exception
 * that carries that code. Managed enums are mapped to the numeric codes the native side takes.
 * Managed memory-zone objects are copied into stack-allocated native structs, and pointers to
 * those structs are passed in. Open returns an integer interface handle through a ref parameter,
 * and the other per-interface methods take that handle. Out values are written to a local first
 * and copied to the caller only on success.
 */
using System;
using System.Runtime.InteropServices;

namespace CANbootloaderNetLib
{
public class cCANbootloaderNetLibBaseClass
{
        /// <summary>
        /// The one instance, created when the type is first initialized; both constructors are
        /// private, so Instance is the only way to get an object.
        /// </summary>
        static readonly cCANbootloaderNetLibBaseClass _instance = new cCANbootloaderNetLibBaseClass();

        /// <summary>
        /// Takes another instance only to throw InvalidOperationException, so no copy of the shared
        /// object can be built through it.
        /// </summary>
        private cCANbootloaderNetLibBaseClass(cCANbootloaderNetLibBaseClass s)
        {
                throw new InvalidOperationException("cCANbootloaderNetLibBaseClass cannot be copy-constructed");
        }

        private cCANbootloaderNetLibBaseClass()
        {
        }

        public static cCANbootloaderNetLibBaseClass Instance
        {
                get
                {
                        return _instance;
                }
        }
 
 /// <summary>
 /// Passes every field of the parameter struct by value in declaration order; the method never
 /// assigns sParameters, so nothing is written back to the caller.
 /// </summary>
 public void cblNetInitCANBootloader(ref sBootloaderParameters sParameters)
 {
         int iResult = Module1.cblInitCANBootloader(sParameters.uiBootID, sParameters.uiEraseID, sParameters.uiReadID,
                 sParameters.uiWriteID, sParameters.uiNodeID, sParameters.uiCheckSumID, sParameters.uiRunID,
                 sParameters.bUseID, sParameters.ulBootloaderStartAddress, sParameters.ulBootloaderEndAddress);

         if (iResult != 0)
        {
                throw new Exception("CANbootloaderNetLib. Error in cblNetInitCANBootloader: " + iResult);
        }
 }

 public void cblNetOpenCANInterface(ECANFormat eCANFormat, ECANInterface eCANInterface, int iCANChannel, int iCANNet, ECANBaudrate eBaudRate, ref int iCANInterfaceHandle)
 {
	unsafe
	{
		// The native call writes the handle through a pointer to this local; the caller's ref
		// argument is set only after a zero result, so on failure it keeps its earlier value.
		int iHandle = 0;
		// The three mapping helpers run before the native call and throw for enum values outside
		// their cases, e.g. (ECANBaudrate)9, so nothing is opened in that case.
		int iResult = Module1.cblOpenCANInterface(GetCanFormat(eCANFormat), GetCanInterface(eCANInterface), iCANChannel, iCANNet, GetCanBaudRate(eBaudRate), &iHandle);

		if (iResult != 0)
		{
			throw new Exception("CANbootloaderNetLib. Error in cblNetOpenCANInterface: " + iResult);
		}
		iCANInterfaceHandle = iHandle;
	}
 }

 public void cblNetSendSWReset(int iCANInterfaceHandle, uint uiNodeID)
 {
         int iResult = Module1.cblSendSWReset(iCANInterfaceHandle, uiNodeID);

         if (iResult != 0)
        {
                throw new Exception("CANbootloaderNetLib. Error in cblNetSendSWReset: " + iResult);
        }
 }

 public void cblNetMCUConnect(int iCANInterfaceHandle, uint uiConnectionTimeout, cMCUMemoryZone oMemoryZone, cMCUMemoryZone oReservedMemoryZone, cMCUMemoryZone oEEPROMMemoryZone)
 {
	unsafe
	{
		// Zero-initialized structs on the stack; a null zone object leaves its struct all zero,
		// and a pointer to it is still passed rather than a null pointer.
		TMCUMemoryZone tMemoryZone = new TMCUMemoryZone();
		TMCUMemoryZone tReservedMemoryZone = new TMCUMemoryZone();
		TMCUMemoryZone tEEPROMMemoryZone = new TMCUMemoryZone();

		int iResult = Module1.cblMCUConnect(iCANInterfaceHandle, uiConnectionTimeout, getAPIValues(&tMemoryZone, oMemoryZone),
			getAPIValues(&tReservedMemoryZone, oReservedMemoryZone), getAPIValues(&tEEPROMMemoryZone, oEEPROMMemoryZone));

		if (iResult != 0)
		{
			throw new Exception("CANbootloaderNetLib. Error in cblNetMCUConnect: " + iResult);
		}
	}
 }

 public void cblNetComputeHostChecksum(int iCANInterfaceHandle, ref ulong ulChecksum)
 {
	unsafe
	{
		ulong ulValue = 0;
		int iResult = Module1.cblComputeHostChecksum(iCANInterfaceHandle, &ulValue);

		if (iResult != 0)
		{
			throw new Exception("CANbootloaderNetLib. Error in cblNetComputeHostChecksum: " + iResult);
		}
		ulChecksum = ulValue;
	}
 }

 public void cblNetComputeMCUChecksum(int iCANInterfaceHandle, ref ulong ulChecksum)
 {
	unsafe
	{
		// Same pattern as the host checksum: the value reaches the caller only when the native
		// result is zero.
		ulong ulValue = 0;
		int iResult = Module1.cblComputeMCUChecksum(iCANInterfaceHandle, &ulValue);

		if (iResult != 0)
		{
			throw new Exception("CANbootloaderNetLib. Error in cblNetComputeMCUChecksum: " + iResult);
		}
		ulChecksum = ulValue;
	}
 }

 public void cblNetCloseCANInterface(int iCANInterfaceHandle)
 {
         int iResult = Module1.cblCloseCANInterface(iCANInterfaceHandle);       

         if (iResult != 0)
        {
                throw new Exception("MCLNETAPI. Error in cblNetCloseCANInterface: " + iResult);
        }
 }

 /// <summary>
 /// Unlike the other wrappers, this returns the native code unchanged and never throws, so the
 /// caller must interpret it.
 /// </summary>
 public int cblNetGetCANInterfaceStatus(int iCANInterfaceHandle)
 {
         return Module1.cblGetCANInterfaceStatus(iCANInterfaceHandle);

 }

  public void cblNetResetCAN(int iCANInterfaceHandle)
 {
         int iResult = Module1.cblResetCAN(iCANInterfaceHandle) ;

         if (iResult != 0)
        {
                throw new Exception("CANbootloaderNetLib. Error in cblNetResetCAN: " + iResult);
        }
 }

 public void cblNetLoadHexFile(int iCANInterfaceHandle, string sHEXFile)
 {
	unsafe
	{
		int iResult;
		// Copies the path into unmanaged memory as null-terminated ANSI bytes, because the native
		// function takes a byte pointer rather than a managed string.
		var sbptr = Marshal.StringToHGlobalAnsi(sHEXFile);
		sbyte* pStrASCII = (sbyte*)sbptr.ToPointer();

		iResult = Module1.cblLoadHEXFile(iCANInterfaceHandle, pStrASCII);

		if (iResult != 0)
		{
			throw new Exception("CANbootloaderNetLib. Error in cblNetLoadHexFile: " + iResult);
		}
	}
 }

 public void cblNetUploadCode(int iCANInterfaceHandle, [MarshalAs(UnmanagedType.U1)] bool bUpdateFlash, [MarshalAs(UnmanagedType.U1)] bool bUpdateEEPROM, [MarshalAs(UnmanagedType.U1)] bool bUpdateConfigs)
 {
        int iResult = Module1.cblUploadCode( iCANInterfaceHandle,  bUpdateFlash,  bUpdateEEPROM,  bUpdateConfigs);

        if (iResult != 0)
        {
                throw new Exception("CANbootloaderNetLib. Error in cblNetUploadCode: " + iResult);
        }
 }

 public void cblNetRunMCU(int iCANInterfaceHandle)
 {
         int iResult = Module1.cblRunMCU(iCANInterfaceHandle);
         
         if (iResult != 0)
        {
                throw new Exception("CANbootloaderNetLib. Error in cblNetRunMCU: " + iResult);
        }
 }

 /// <summary>
 /// Each helper turns an enum member into the code the native open call expects; the codes equal
 /// the enum's own underlying values (e.g. BRate_125K gives 3), yet the switch rejects any cast
 /// integer outside the named members instead of passing it through.
 /// </summary>
 private UInt32 GetCanFormat(ECANFormat uiCANFormat)
 {
         switch(uiCANFormat)
         {
                 case ECANFormat.Can20A:
                         return 0;
                 case ECANFormat.Can20B:
                         return 1;
                 default:
                         throw new Exception("cblNetOpenCANInterface: Undefined CAN Format");
         }         
 
 }
 private UInt32 GetCanInterface(ECANInterface uiCANInterface)
 {
         
        switch(uiCANInterface)
         {
                 case ECANInterface.KVaser:
                         return 0;
                 case ECANInterface.PCan:
                         return 1;
                 case ECANInterface.Vector:
                         return 2;
                 case ECANInterface.Ixxat:
                         return 3;
                 default:
                         throw new Exception("cblNetOpenCANInterface: Undefined CAN Interface");
         }   
 }
  private UInt32 GetCanBaudRate(ECANBaudrate uiBaudRate)
 {
 
         switch(uiBaudRate)
         {
                 case ECANBaudrate.BRate_1M:
                         return 0;
                 case ECANBaudrate.BRate_500K:
                         return 1;
                 case ECANBaudrate.BRate_250K:
                         return 2;
                 case ECANBaudrate.BRate_125K:
                         return 3;                 
                 case ECANBaudrate.BRate_100K:
                         return 4;
                 case ECANBaudrate.BRate_62_5K:
                         return 5;
                 case ECANBaudrate.BRate_50K:
                         return 6;
                 case ECANBaudrate.BRate_20K:
                         return 7;
                 case ECANBaudrate.BRate_10K:
                         return 8;                                                                                               
                 default:
                         throw new Exception("cblNetOpenCANInterface: Undefined CAN Baud Rate");
         } 

 }

  /// <summary>
  /// Fills the struct from the zone when one is given and returns the same pointer, so the call can
  /// sit inline as an argument. The two addresses are UInt32 values cast to int: in an unchecked
  /// context, a value above int.MaxValue such as 0x80000000 keeps its bits but reads as negative.
  /// </summary>
  unsafe private TMCUMemoryZone* getAPIValues(TMCUMemoryZone* TMStruct, cMCUMemoryZone Value)
 { 
	if(Value != null)
	{
		TMStruct->ulStartAddress = (int)Value.ulStartAddress;
		TMStruct->ulEndAddress = (int)Value.ulEndAddress;
		TMStruct->iInstructionsxRow = Value.iInstructionsxRow;
		TMStruct->iRowsxSector = Value.iRowsxSector;
		TMStruct->iAddressesxInstruction = Value.iAddressesxInstruction;
		TMStruct->iBytesxInstruction = Value.iBytesxInstruction; 
	}

	return TMStruct;
 }
}

}
namespace CANbootloaderNetLib
{

public enum ECANInterface : uint
{
	KVaser = 0,
	PCan = 1,
	Vector = 2,
	Ixxat = 3
}

 public enum ECANBaudrate : uint
 {
         BRate_1M = 0,
	 BRate_500K= 1,
	 BRate_250K= 2,
	 BRate_125K= 3,
	 BRate_100K= 4,
	 BRate_62_5K= 5,
	 BRate_50K= 6,
	 BRate_20K= 7,
	 BRate_10K= 8
 }

 public enum ECANFormat : uint
 {
         Can20A = 0,
	 Can20B = 1
 }

/// <summary>
/// Fields that the init method forwards to the native call in this order; the seven ID values and
/// the two address bounds are passed as given, with no range checks here.
/// </summary>
public struct sBootloaderParameters
{
      public UInt32 uiBootID;
      
      public UInt32 uiEraseID;
      
      public UInt32 uiReadID;
      
      public UInt32 uiWriteID;      
            
      public UInt32 uiNodeID;
      
      public UInt32 uiCheckSumID;
      
      public UInt32 uiRunID;
      
      public bool bUseID;
      
      public UInt32 ulBootloaderStartAddress;
      
      public UInt32 ulBootloaderEndAddress;    
}
}
