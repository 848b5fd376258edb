/*
 * Defines three parallel tables of string constants for the supported drive families: the display
 * name, the commercial product ID written as hexadecimal text, and the address of the online
 * manual. Entries are linked across the tables only by a shared identifier prefix, such as Venus
 * or i15401H2, so adding a drive means adding a constant with that prefix to each table that
 * applies. Because these are const, their values are compiled into callers, and callers in other
 * assemblies keep the old value until they are rebuilt.
 */
namespace MCManager
{
    ///
    //Information about drives, images, texts and documentation links
    ///
    public class DriveInformation
    {
        #region Drive Names ///////////////////////////////////////////////////////////////////////////////////////
        //We added these constants so we can  work with them in the code when a drive is detected 
        public const string UndetectedDriveName = "Jallanex Drive";
        /// <summary>
        /// UndetectedDriveName, TritonGoDriveName and TritonCoreDriveName have no matching product
        /// ID below, and Triton Go and Triton Core also have no documentation link, so an ID lookup
        /// in these tables cannot lead to them.
        /// </summary>
        public const string VenusDriveName = "Venus";
        public const string PlutoDriveName = "Pluto";
        public const string NeptuneDriveName = "Neptune";
        public const string JupiterDriveName = "Jupiter";
        public const string NixDriveName = "Nix";
        public const string TitanDriveName = "Titan";
        public const string HydraDriveName = "Hydra";
        public const string TritonDriveName = "Triton";
        public const string TritonGoDriveName = "Triton Go";
        public const string TritonCoreDriveName = "Triton Core";
        public const string MCPDriveName = "MCP";
        public const string SMi21DriveName = "SMI21 CANopen";
        public const string KD1DriveName = "KD1";
        public const string KD2DriveName = "KD2";
        public const string KD3DriveName = "KD3";
        public const string i13407DriveName = "LMA Wireless Driver";
        public const string i14602DriveName = "SCE";
        public const string i15001DriveName = "Ropeclimber";
        public const string i15401H1DriveName = "PRO-DRIVER1";
        public const string i15401H2DriveName = "PRO-DRIVER2";
        public const string i15401H3DriveName = "PRO-DRIVER3";
        public const string i15901DriveName = "GALVARIA Driver";
        public const string i16101DriveName = "Stepper PCI Card";
        public const string i14601DriveName = "RENTERO Driver";
        public const string VirtualDriveName = "Virtual Drive";
        /// <summary>
        /// The Talbebex entries reuse the Nix and Jupiter prefixes but have their own IDs: 0xEE and
        /// 0xE9, not 0x26 and 0x21.
        /// </summary>
        public const string NixTalbebexDriveName = "KDP Servo Drive";
        /// <summary>
        /// Like its Nix counterpart, this name shares a prefix with an existing drive, so code that
        /// picks constants by prefix must keep the Talbebex entries apart from the plain ones.
        /// </summary>
        public const string JupiterTalbebexDriveName = "KDJ Servo Drive";
        public const string i184AM2DriveName = "Triton Subs Drive";
        /// <summary>
        /// NixAVIDriveName and TritonAVIDriveName contain Cyrillic letters, so the source file has
        /// to stay in an encoding that preserves them, and text compared against them must use the
        /// same characters.
        /// </summary>
        public const string NixAVIDriveName = "APГOC";
        public const string TritonAVIDriveName = "ГEPИOH";
        public const string EarthDriveName = "Earth";
        #endregion
        
        #region Drive Commercial Product IDs ///////////////////////////////////////////////////////////////////////////////////////

        // We added these constants so we can compare them when a drive is detected //
        public const string VenusDriveCommercialProductID = "0x14";
        /// <summary>
        /// IDs are stored as text, not numbers, so with ordinal string equality a match needs the
        /// exact spelling: 0x2F differs from 0x2f, and 0x14 differs from 0x0014. Lengths vary from
        /// two hex digits (0x21) to three (0x817) to four (0x3842), and every letter is upper case,
        /// so a value read from a drive has to be formatted the same way, without padding, to
        /// compare equal.
        /// </summary>
        public const string PlutoDriveCommercialProductID = "0x15";
        public const string NeptuneDriveCommercialProductID = "0x20";
        public const string JupiterDriveCommercialProductID = "0x21";
        public const string NixDriveCommercialProductID = "0x26";
        public const string HydraDriveCommercialProductID = "0x23";
        public const string TritonDriveCommercialProductID = "0x27";
        public const string TitanDriveCommercialProductID = "0x2F";
        public const string MCPDriveCommercialProductID = "0xA7";
        public const string SMi21DriveCommercialProductID = "0x3842";
        /// <summary>
        /// KD1 to KD3 take consecutive IDs 0x3D55 to 0x3D57, and the three i15401 variants take
        /// 0x3C29 to 0x3C2B, so each variant is told apart by its own ID.
        /// </summary>
        public const string KD1DriveCommercialProductID = "0x3D55";
        public const string KD2DriveCommercialProductID = "0x3D56";
        public const string KD3DriveCommercialProductID = "0x3D57";
        public const string i13407DriveCommercialProductID = "0x86";
        public const string i14602DriveCommercialProductID = "0x92";
        public const string i15001DriveCommercialProductID = "0x96";
        public const string i15401H1DriveCommercialProductID = "0x3C29";
        public const string i15401H2DriveCommercialProductID = "0x3C2A";
        public const string i15401H3DriveCommercialProductID = "0x3C2B";
        public const string i15901DriveCommercialProductID = "0x9F";
        public const string i16101DriveCommercialProductID = "0x3EE5";
        public const string i14601DriveCommercialProductID = "0x3909";
        /// <summary>
        /// The virtual drive's ID sits between Jupiter's 0x21 and Hydra's 0x23 among the physical
        /// drives; nothing here enforces unique IDs, so a new ID should be checked against the
        /// whole list.
        /// </summary>
        public const string VirtualDriveCommercialProductID = "0x22";
        public const string NixTalbebexDriveCommercialProductID = "0xEE";
        public const string JupiterTalbebexDriveCommercialProductID = "0xE9";
        public const string i184AM2DriveCommercialProductID = "0xB8";
        public const string NixAVIDriveCommercialProductID = "0x817";
        public const string TritonAVIDriveCommercialProductID = "0x818";
        public const string EarthDriveCommercialProductID = "0xD4";
        #endregion

        #region Online Documentation Links ///////////////////////////////////////////////////////////////////////////////////////
        // We added these constants to know where to call the documentation online //
        public const string VenusOnlineDocumentationLink = "http://doc.drivemanuals.example/venus";
        public const string PlutoOnlineDocumentationLink = "http://doc.drivemanuals.example/pluto";
        public const string NeptuneOnlineDocumentationLink = "http://doc.drivemanuals.example/neptune";
        public const string JupiterOnlineDocumentationLink = "http://doc.drivemanuals.example/jupiter";
        public const string NixOnlineDocumentationLink = "http://doc.drivemanuals.example/nix";
        public const string HydraOnlineDocumentationLink = "http://doc.drivemanuals.example/hydra";
        public const string TritonOnlineDocumentationLink = "http://doc.drivemanuals.example/triton";
        /// <summary>
        /// TitanOnlineDocumentationLink, like the i184AM2 and both AVI links below, holds an empty
        /// string, so code opening links from this table has to treat an empty value as having no
        /// manual.
        /// </summary>
        public const string TitanOnlineDocumentationLink = "";
        public const string MCPOnlineDocumentationLink = "http://doc.drivemanuals.example/display/MCPDRV/i167-01-MCP+Driver+Home";
        /// <summary>
        /// SMi21, the virtual drive and both Talbebex entries have no link constant at all, unlike
        /// the empty ones, which exist but hold no address.
        /// </summary>
        public const string KD1OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i15701/Manuals";
        public const string KD2OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i15702/Manuals";
        public const string KD3OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i15703/Manuals";
        public const string i13407OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i134/i134-07-Wireless+Driver+Home";
        public const string i14602OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i14602/i146-02-SCE+Series+Home";
        public const string i15001OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i15001/i150-01-Ropeclimber+Home";
        /// <summary>
        /// The three i15401 variants share one manual home page, although their names, IDs and
        /// pictures differ per variant.
        /// </summary>
        public const string i15401H1OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i15401/i154-01-Jalvano+drivers+Home";
        public const string i15401H2OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i15401/i154-01-Jalvano+drivers+Home";
        public const string i15401H3OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i15401/i154-01-Jalvano+drivers+Home";
        public const string i15901OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i15901/i159-01-GALVARIA+Driver+Home";
        public const string i16101OnlineDocumentationLink = "http://doc.drivemanuals.example/display/i16101/Pluto+Stepper+PCI+Card";
        public const string i14601OnlineDocumentationLink = "http://doc.drivemanuals.example/display/BOE/i166-Rentero+Home";
        /// <summary>
        /// These three constants end in DriveDocumentationLink rather than OnlineDocumentationLink,
        /// so a search by the usual suffix misses them.
        /// </summary>
        public const string i184AM2DriveDocumentationLink = "";
        public const string NixAVIDriveDocumentationLink = "";
        public const string TritonAVIDriveDocumentationLink = "";
        public const string EarthOnlineDocumentationLink = "http://doc.drivemanuals.example/earth";

        #endregion
    }
}
