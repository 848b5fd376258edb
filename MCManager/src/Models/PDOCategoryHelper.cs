/*
 * Keeps four transmit and four receive PDO setups consistent across three places: the application
 * model in ConfigHelper, the drive-confirmed model in ConfigHelperSync, and the controller's
 * dictionary objects. GetMCObjects caches 96 dictionary objects in fields, and every other method
 * works only through those fields. Reads decode each object's Value into the application model and
 * its SyncValue into the drive model through UpdateModelFromMCObjects. Review rows built from both
 * models are later matched by name in WriteParametersToDrive. That method writes fields in a fixed
 * order and switches a PDO off around inhibit-time and mapping changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
  /// <summary>
  /// Handles the PDO settings category for four TPDOs and four RPDOs. Slots 0–3 are TPDO 1–4 and
  /// slots 4–7 are RPDO 1–4, in both ConfigHelper (application values) and ConfigHelperSync (values
  /// confirmed by the drive). The class fetches the dictionary objects, reads and writes them over
  /// the network, keeps both models in step, and builds the review rows that drive the next write.
  /// </summary>
  public class PDOCategoryHelper : BaseCategoryHelper
  {
    #region private constants

    /// <summary>
    /// Unit column text for rows with no physical unit: Active, COB-ID, transmission type, mapped
    /// objects and the per-PDO summary row that RegroupSavingValuesIfPossible inserts.
    /// </summary>
    private const string UNITLESS_TEXT = "-";
    /// <summary>
    /// Unit shown for the inhibit-time and event-time rows. Both models hold these times in whole
    /// milliseconds; the inhibit time gets there by dividing the register's tenths by 10.
    /// </summary>
    private const string MILLISECONDS_UNIT_TEXT = "ms";
    /// <summary>
    /// Texts for the Active rows, produced by GetYesNoValueFromBool: false maps to No and true to
    /// Yes.
    /// </summary>
    private const string YES_TEXT = "Yes";
    private const string NO_TEXT = "No";
    /// <summary>
    /// Placed in both value columns of the summary row that replaces a PDO's section when every one
    /// of its rows matches.
    /// </summary>
    private const string NO_CHANGES_DETECTED_TEXT = "No changes detected";
    /// <summary>
    /// Names of the summary rows. They differ from every field row text, so once a section is
    /// folded, none of WriteParametersToDrive's lookups finds a row for that PDO.
    /// </summary>
    private const string TPDO_1_NAME_TEXT = "TPDO 1";
    private const string TPDO_2_NAME_TEXT = "TPDO 2";
    private const string TPDO_3_NAME_TEXT = "TPDO 3";
    private const string TPDO_4_NAME_TEXT = "TPDO 4";
    private const string RPDO_1_NAME_TEXT = "RPDO 1";
    private const string RPDO_2_NAME_TEXT = "RPDO 2";
    private const string RPDO_3_NAME_TEXT = "RPDO 3";
    private const string RPDO_4_NAME_TEXT = "RPDO 4";
    /// <summary>
    /// Row texts, one set per PDO and field. Each text both labels a review row and is the key
    /// WriteParametersToDrive matches on.
    /// </summary>
    private const string TPDO_1_ACTIVE_REVIEW_VALUE_TEXT = "TPDO 1 Active";
    private const string TPDO_2_ACTIVE_REVIEW_VALUE_TEXT = "TPDO 2 Active";
    private const string TPDO_3_ACTIVE_REVIEW_VALUE_TEXT = "TPDO 3 Active";
    private const string TPDO_4_ACTIVE_REVIEW_VALUE_TEXT = "TPDO 4 Active";
    /// <summary>
    /// RPDO rows exist only for Active, COB-ID, transmission type and mapped objects.
    /// GetFriendlyCategoryInfo adds no inhibit-time or event-time rows for receive PDOs.
    /// </summary>
    private const string RPDO_1_ACTIVE_REVIEW_VALUE_TEXT = "RPDO 1 Active";
    private const string RPDO_2_ACTIVE_REVIEW_VALUE_TEXT = "RPDO 2 Active";
    private const string RPDO_3_ACTIVE_REVIEW_VALUE_TEXT = "RPDO 3 Active";
    private const string RPDO_4_ACTIVE_REVIEW_VALUE_TEXT = "RPDO 4 Active";
    /// <summary>
    /// COB-ID row texts. Their rows show the 11-bit identifier in hex, and selecting one causes a
    /// disable write followed by the identifier write.
    /// </summary>
    private const string TPDO_1_COB_ID_REVIEW_VALUE_TEXT = "TPDO 1 COB-ID";
    private const string TPDO_2_COB_ID_REVIEW_VALUE_TEXT = "TPDO 2 COB-ID";
    private const string TPDO_3_COB_ID_REVIEW_VALUE_TEXT = "TPDO 3 COB-ID";
    private const string TPDO_4_COB_ID_REVIEW_VALUE_TEXT = "TPDO 4 COB-ID";
    private const string RPDO_1_COB_ID_REVIEW_VALUE_TEXT = "RPDO 1 COB-ID";
    private const string RPDO_2_COB_ID_REVIEW_VALUE_TEXT = "RPDO 2 COB-ID";
    private const string RPDO_3_COB_ID_REVIEW_VALUE_TEXT = "RPDO 3 COB-ID";
    private const string RPDO_4_COB_ID_REVIEW_VALUE_TEXT = "RPDO 4 COB-ID";
    /// <summary>
    /// Transmission type rows show the enum's localized description and compare enum values. Two
    /// register numbers that decode to the same PDOTransmissionType, such as 254 and 255 on a TPDO,
    /// therefore count as matching.
    /// </summary>
    private const string TPDO_1_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT = "TPDO 1 Transmission Type";
    private const string TPDO_2_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT = "TPDO 2 Transmission Type";
    private const string TPDO_3_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT = "TPDO 3 Transmission Type";
    private const string TPDO_4_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT = "TPDO 4 Transmission Type";
    private const string RPDO_1_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT = "RPDO 1 Transmission Type";
    private const string RPDO_2_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT = "RPDO 2 Transmission Type";
    private const string RPDO_3_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT = "RPDO 3 Transmission Type";
    private const string RPDO_4_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT = "RPDO 4 Transmission Type";
    /// <summary>
    /// Inhibit-time texts exist for TPDOs only. GetMCObjects looks up no inhibit-time object for an
    /// RPDO, so no row and no write covers them.
    /// </summary>
    private const string TPDO_1_INHIBIT_TIME_REVIEW_VALUE_TEXT = "TPDO 1 Min refresh rate (inhibit time)";
    private const string TPDO_2_INHIBIT_TIME_REVIEW_VALUE_TEXT = "TPDO 2 Min refresh rate (inhibit time)";
    private const string TPDO_3_INHIBIT_TIME_REVIEW_VALUE_TEXT = "TPDO 3 Min refresh rate (inhibit time)";
    private const string TPDO_4_INHIBIT_TIME_REVIEW_VALUE_TEXT = "TPDO 4 Min refresh rate (inhibit time)";
    /// <summary>
    /// Event-time texts, also TPDO only, for the same reason as the inhibit-time ones.
    /// </summary>
    private const string TPDO_1_EVENT_TIME_REVIEW_VALUE_TEXT = "TPDO 1 Timer duration (event time)";
    private const string TPDO_2_EVENT_TIME_REVIEW_VALUE_TEXT = "TPDO 2 Timer duration (event time)";
    private const string TPDO_3_EVENT_TIME_REVIEW_VALUE_TEXT = "TPDO 3 Timer duration (event time)";
    private const string TPDO_4_EVENT_TIME_REVIEW_VALUE_TEXT = "TPDO 4 Timer duration (event time)";
    /// <summary>
    /// Mapped-object row texts. GetMappingObjectReviewValueTextFromPDO picks one of these by slot
    /// number, so its mapping must follow slots 0–7 in this order.
    /// </summary>
    private const string TPDO_1_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "TPDO 1 Mapped objects";
    private const string TPDO_2_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "TPDO 2 Mapped objects";
    private const string TPDO_3_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "TPDO 3 Mapped objects";
    private const string TPDO_4_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "TPDO 4 Mapped objects";
    private const string RPDO_1_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "RPDO 1 Mapped objects";
    private const string RPDO_2_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "RPDO 2 Mapped objects";
    private const string RPDO_3_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "RPDO 3 Mapped objects";
    private const string RPDO_4_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "RPDO 4 Mapped objects";
    /// <summary>
    /// Shown on the side that has no entry at a position when the two mappings differ in length.
    /// </summary>
    private const string PDO_EMPTY_MAPPING_OBJECT_REVIEW_VALUE_TEXT = "Empty object";
    /// <summary>
    /// Shown when a side has no mapped objects at all.
    /// </summary>
    private const string PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT = "No objects mapped";

    /// <summary>
    /// Communication parameter objects, one per PDO.
    /// </summary>
    private const string REGISTER_TPDO1_INDEX = "0x1800";
    private const string REGISTER_TPDO2_INDEX = "0x1801";
    private const string REGISTER_TPDO3_INDEX = "0x1802";
    private const string REGISTER_TPDO4_INDEX = "0x1803";
    /// <summary>
    /// RPDO communication objects. They fill slots 4–7 in the same 1–4 order, and only subindexes
    /// 0x01 and 0x02 are looked up for them.
    /// </summary>
    private const string REGISTER_RPDO1_INDEX = "0x1400";
    private const string REGISTER_RPDO2_INDEX = "0x1401";
    private const string REGISTER_RPDO3_INDEX = "0x1402";
    private const string REGISTER_RPDO4_INDEX = "0x1403";

    /// <summary>
    /// Subindexes within a communication parameter object; 0x04 is not used by this category. RPDOs
    /// use only the COB-ID and transmission type.
    /// </summary>
    private const string REGISTER_PDO_SUBINDEX_COB_ID = "0x01";
    /// <summary>
    /// Transmission type register. UpdatePDOFromTransmissionTypeObjectValue decodes it into a
    /// PDOTransmissionType according to the PDO's direction.
    /// </summary>
    private const string REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE = "0x02";
    /// <summary>
    /// Inhibit time register, counted in tenths of a millisecond. The models hold milliseconds, so
    /// reads divide by 10 and writes multiply by 10.
    /// </summary>
    private const string REGISTER_PDO_SUBINDEX_INHIBIT_TIME = "0x03";
    /// <summary>
    /// Event timer register, carried in milliseconds with no scaling on read or write.
    /// </summary>
    private const string REGISTER_PDO_SUBINDEX_EVENT_TIME = "0x05";

    /// <summary>
    /// Mapping parameter objects: subindex 0 holds the count and 1–8 hold the entries.
    /// </summary>
    private const string REGISTER_TPDO1_MAPPING_PARAMETER_INDEX = "0x1A00";
    private const string REGISTER_TPDO2_MAPPING_PARAMETER_INDEX = "0x1A01";
    private const string REGISTER_TPDO3_MAPPING_PARAMETER_INDEX = "0x1A02";
    private const string REGISTER_TPDO4_MAPPING_PARAMETER_INDEX = "0x1A03";
    /// <summary>
    /// RPDO mapping objects. Their entry objects fill slots 4–7 and use the same count-then-entries
    /// layout as the TPDO ones.
    /// </summary>
    private const string REGISTER_RPDO1_MAPPING_PARAMETER_INDEX = "0x1600";
    private const string REGISTER_RPDO2_MAPPING_PARAMETER_INDEX = "0x1601";
    private const string REGISTER_RPDO3_MAPPING_PARAMETER_INDEX = "0x1602";
    private const string REGISTER_RPDO4_MAPPING_PARAMETER_INDEX = "0x1603";

    /// <summary>
    /// Count subindex of a mapping object. The write path sets it to 0 before touching any entry
    /// and writes the real count only after the entries. The read path caps each mapped-object list
    /// at the value read here.
    /// </summary>
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS = "0x00";
    /// <summary>
    /// Entry subindexes 1–8, one per field in each PDO's eight-field block. The write path fills
    /// them in list order from subindex 1 upward.
    /// </summary>
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1 = "0x01";
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2 = "0x02";
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3 = "0x03";
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4 = "0x04";
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5 = "0x05";
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6 = "0x06";
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7 = "0x07";
    private const string REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8 = "0x08";

    /// <summary>
    /// Bit 31 set marks the PDO not valid (off), bit 30 set forbids remote requests, and bits 0–10
    /// hold the 11-bit identifier.
    /// </summary>
    private const uint PDO_VALID_BIT_FLAG = 0x80000000;
    /// <summary>
    /// This class only clears bit 30, and only for TPDORTROnly; no path sets it. In every other
    /// case the bit is carried over from the existing COB-ID word.
    /// </summary>
    private const uint RTR_ALLOWED_BIT_FLAG = 0x40000000;
    /// <summary>
    /// Reads keep only these bits, so bits 11–29 of the word never reach the model. For example,
    /// 0x40000281 reads as COB_ID 0x281 with IsActive true, because bit 31 is clear.
    /// </summary>
    private const uint COB_ID_BIT_FLAG = 0x000007FF;

    /// <summary>
    /// Mapping entry layout: index in the top 16 bits, subindex in the next 8, bit length in the
    /// low 8.
    /// </summary>
    private const uint MAPPING_PARAMETER_INDEX_BIT_FLAG = 0xFFFF0000;
    /// <summary>
    /// Masking and then shifting right by 8 gives the subindex; for an entry of 0x20010320 that is
    /// 0x03.
    /// </summary>
    private const uint MAPPING_PARAMETER_SUBINDEX_BIT_FLAG = 0x0000FF00;
    private const uint MAPPING_PARAMETER_LENGTH_BIT_FLAG = 0x000000FF;

    #endregion private constants

    #region private MCObjects

    /// <summary>
    /// Filled by GetMCObjects and null when a lookup yields nothing.
    /// </summary>
    private MCObject _tpdo1CobIdObject;
    private MCObject _tpdo2CobIdObject;
    private MCObject _tpdo3CobIdObject;
    private MCObject _tpdo4CobIdObject;
    private MCObject _rpdo1CobIdObject;
    private MCObject _rpdo2CobIdObject;
    private MCObject _rpdo3CobIdObject;
    private MCObject _rpdo4CobIdObject;
    
    /// <summary>
    /// Transmission type objects for all eight PDOs. On a write they are paired with their COB-ID
    /// objects, so an RTR-only choice can clear bit 30.
    /// </summary>
    private MCObject _tpdo1TransmissionTypeObject;
    private MCObject _tpdo2TransmissionTypeObject;
    private MCObject _tpdo3TransmissionTypeObject;
    private MCObject _tpdo4TransmissionTypeObject;
    private MCObject _rpdo1TransmissionTypeObject;
    private MCObject _rpdo2TransmissionTypeObject;
    private MCObject _rpdo3TransmissionTypeObject;
    private MCObject _rpdo4TransmissionTypeObject;

    /// <summary>
    /// Inhibit-time objects exist for TPDOs only, so slots 4–7 never get an InhibitTime from the
    /// drive through this class.
    /// </summary>
    private MCObject _tpdo1InhibitTimeObject;
    private MCObject _tpdo2InhibitTimeObject;
    private MCObject _tpdo3InhibitTimeObject;
    private MCObject _tpdo4InhibitTimeObject;

    /// <summary>
    /// Event-time objects, TPDOs only, read and written in milliseconds.
    /// </summary>
    private MCObject _tpdo1EventTimeObject;
    private MCObject _tpdo2EventTimeObject;
    private MCObject _tpdo3EventTimeObject;
    private MCObject _tpdo4EventTimeObject;


    /// <summary>
    /// Count objects, subindex 0 of each mapping object. After the count write, the write path also
    /// sets the application model's NumberOfMappedObjects from their Value.
    /// </summary>
    private MCObject _tpdo1NumberOfMappedParametersObject;
    private MCObject _tpdo2NumberOfMappedParametersObject;
    private MCObject _tpdo3NumberOfMappedParametersObject;
    private MCObject _tpdo4NumberOfMappedParametersObject;
    private MCObject _rpdo1NumberOfMappedParametersObject;
    private MCObject _rpdo2NumberOfMappedParametersObject;
    private MCObject _rpdo3NumberOfMappedParametersObject;
    private MCObject _rpdo4NumberOfMappedParametersObject;

    /// <summary>
    /// Eight entry objects per PDO, in subindex order 1–8; the write and dictionary paths index
    /// them by that order.
    /// </summary>
    private MCObject _tpdo1MappingParameter1Object;
    private MCObject _tpdo1MappingParameter2Object;
    private MCObject _tpdo1MappingParameter3Object;
    private MCObject _tpdo1MappingParameter4Object;
    private MCObject _tpdo1MappingParameter5Object;
    private MCObject _tpdo1MappingParameter6Object;
    private MCObject _tpdo1MappingParameter7Object;
    private MCObject _tpdo1MappingParameter8Object;
    private MCObject _tpdo2MappingParameter1Object;
    private MCObject _tpdo2MappingParameter2Object;
    private MCObject _tpdo2MappingParameter3Object;
    private MCObject _tpdo2MappingParameter4Object;
    private MCObject _tpdo2MappingParameter5Object;
    private MCObject _tpdo2MappingParameter6Object;
    private MCObject _tpdo2MappingParameter7Object;
    private MCObject _tpdo2MappingParameter8Object;
    private MCObject _tpdo3MappingParameter1Object;
    private MCObject _tpdo3MappingParameter2Object;
    private MCObject _tpdo3MappingParameter3Object;
    private MCObject _tpdo3MappingParameter4Object;
    private MCObject _tpdo3MappingParameter5Object;
    private MCObject _tpdo3MappingParameter6Object;
    private MCObject _tpdo3MappingParameter7Object;
    private MCObject _tpdo3MappingParameter8Object;
    private MCObject _tpdo4MappingParameter1Object;
    private MCObject _tpdo4MappingParameter2Object;
    private MCObject _tpdo4MappingParameter3Object;
    private MCObject _tpdo4MappingParameter4Object;
    private MCObject _tpdo4MappingParameter5Object;
    private MCObject _tpdo4MappingParameter6Object;
    private MCObject _tpdo4MappingParameter7Object;
    private MCObject _tpdo4MappingParameter8Object;
    /// <summary>
    /// RPDO entry objects, eight per PDO like the TPDO ones. The slot lists in the write and
    /// dictionary paths take them in this 1–8 order for each PDO.
    /// </summary>
    private MCObject _rpdo1MappingParameter1Object;
    private MCObject _rpdo1MappingParameter2Object;
    private MCObject _rpdo1MappingParameter3Object;
    private MCObject _rpdo1MappingParameter4Object;
    private MCObject _rpdo1MappingParameter5Object;
    private MCObject _rpdo1MappingParameter6Object;
    private MCObject _rpdo1MappingParameter7Object;
    private MCObject _rpdo1MappingParameter8Object;
    private MCObject _rpdo2MappingParameter1Object;
    private MCObject _rpdo2MappingParameter2Object;
    private MCObject _rpdo2MappingParameter3Object;
    private MCObject _rpdo2MappingParameter4Object;
    private MCObject _rpdo2MappingParameter5Object;
    private MCObject _rpdo2MappingParameter6Object;
    private MCObject _rpdo2MappingParameter7Object;
    private MCObject _rpdo2MappingParameter8Object;
    private MCObject _rpdo3MappingParameter1Object;
    private MCObject _rpdo3MappingParameter2Object;
    private MCObject _rpdo3MappingParameter3Object;
    private MCObject _rpdo3MappingParameter4Object;
    private MCObject _rpdo3MappingParameter5Object;
    private MCObject _rpdo3MappingParameter6Object;
    private MCObject _rpdo3MappingParameter7Object;
    private MCObject _rpdo3MappingParameter8Object;
    private MCObject _rpdo4MappingParameter1Object;
    private MCObject _rpdo4MappingParameter2Object;
    private MCObject _rpdo4MappingParameter3Object;
    private MCObject _rpdo4MappingParameter4Object;
    private MCObject _rpdo4MappingParameter5Object;
    private MCObject _rpdo4MappingParameter6Object;
    private MCObject _rpdo4MappingParameter7Object;
    private MCObject _rpdo4MappingParameter8Object;

    #endregion private MCObjects

    #region constructor

    /// <summary>
    /// Only passes the controller to the base. No lookups happen here, so every object field stays
    /// null until GetMCObjects runs.
    /// </summary>
    public PDOCategoryHelper( MotionController motionController ) :
      base( motionController )
    {
    }

    #endregion constructor

    #region protected methods

    /* Utility methods */

    private static void UpdateModelFromMCObjects( MotionController motionController,
                                                  bool onlyUpdateDriveModel,
                                                  MCObject tpdo1CobIdObject = null, 
                                                  MCObject tpdo2CobIdObject = null, 
                                                  MCObject tpdo3CobIdObject = null, 
                                                  MCObject tpdo4CobIdObject = null, 
                                                  MCObject rpdo1CobIdObject = null, 
                                                  MCObject rpdo2CobIdObject = null, 
                                                  MCObject rpdo3CobIdObject = null, 
                                                  MCObject rpdo4CobIdObject = null, 
                                                  MCObject tpdo1TransmissionTypeObject = null, 
                                                  MCObject tpdo2TransmissionTypeObject = null, 
                                                  MCObject tpdo3TransmissionTypeObject = null, 
                                                  MCObject tpdo4TransmissionTypeObject = null, 
                                                  MCObject rpdo1TransmissionTypeObject = null, 
                                                  MCObject rpdo2TransmissionTypeObject = null, 
                                                  MCObject rpdo3TransmissionTypeObject = null, 
                                                  MCObject rpdo4TransmissionTypeObject = null, 
                                                  MCObject tpdo1InhibitTimeObject = null, 
                                                  MCObject tpdo2InhibitTimeObject = null, 
                                                  MCObject tpdo3InhibitTimeObject = null, 
                                                  MCObject tpdo4InhibitTimeObject = null, 
                                                  MCObject tpdo1EventTimeObject = null, 
                                                  MCObject tpdo2EventTimeObject = null, 
                                                  MCObject tpdo3EventTimeObject = null, 
                                                  MCObject tpdo4EventTimeObject = null, 
                                                  MCObject tpdo1NumberOfMappedParametersObject = null, 
                                                  MCObject tpdo2NumberOfMappedParametersObject = null, 
                                                  MCObject tpdo3NumberOfMappedParametersObject = null, 
                                                  MCObject tpdo4NumberOfMappedParametersObject = null, 
                                                  MCObject rpdo1NumberOfMappedParametersObject = null, 
                                                  MCObject rpdo2NumberOfMappedParametersObject = null, 
                                                  MCObject rpdo3NumberOfMappedParametersObject = null, 
                                                  MCObject rpdo4NumberOfMappedParametersObject = null, 
                                                  MCObject tpdo1MappingParameter1Object = null, 
                                                  MCObject tpdo1MappingParameter2Object = null, 
                                                  MCObject tpdo1MappingParameter3Object = null, 
                                                  MCObject tpdo1MappingParameter4Object = null, 
                                                  MCObject tpdo1MappingParameter5Object = null, 
                                                  MCObject tpdo1MappingParameter6Object = null, 
                                                  MCObject tpdo1MappingParameter7Object = null, 
                                                  MCObject tpdo1MappingParameter8Object = null, 
                                                  MCObject tpdo2MappingParameter1Object = null, 
                                                  MCObject tpdo2MappingParameter2Object = null, 
                                                  MCObject tpdo2MappingParameter3Object = null, 
                                                  MCObject tpdo2MappingParameter4Object = null, 
                                                  MCObject tpdo2MappingParameter5Object = null, 
                                                  MCObject tpdo2MappingParameter6Object = null, 
                                                  MCObject tpdo2MappingParameter7Object = null, 
                                                  MCObject tpdo2MappingParameter8Object = null, 
                                                  MCObject tpdo3MappingParameter1Object = null, 
                                                  MCObject tpdo3MappingParameter2Object = null, 
                                                  MCObject tpdo3MappingParameter3Object = null, 
                                                  MCObject tpdo3MappingParameter4Object = null, 
                                                  MCObject tpdo3MappingParameter5Object = null, 
                                                  MCObject tpdo3MappingParameter6Object = null, 
                                                  MCObject tpdo3MappingParameter7Object = null, 
                                                  MCObject tpdo3MappingParameter8Object = null, 
                                                  MCObject tpdo4MappingParameter1Object = null, 
                                                  MCObject tpdo4MappingParameter2Object = null, 
                                                  MCObject tpdo4MappingParameter3Object = null, 
                                                  MCObject tpdo4MappingParameter4Object = null, 
                                                  MCObject tpdo4MappingParameter5Object = null, 
                                                  MCObject tpdo4MappingParameter6Object = null, 
                                                  MCObject tpdo4MappingParameter7Object = null, 
                                                  MCObject tpdo4MappingParameter8Object = null, 
                                                  MCObject rpdo1MappingParameter1Object = null, 
                                                  MCObject rpdo1MappingParameter2Object = null, 
                                                  MCObject rpdo1MappingParameter3Object = null, 
                                                  MCObject rpdo1MappingParameter4Object = null, 
                                                  MCObject rpdo1MappingParameter5Object = null, 
                                                  MCObject rpdo1MappingParameter6Object = null, 
                                                  MCObject rpdo1MappingParameter7Object = null, 
                                                  MCObject rpdo1MappingParameter8Object = null, 
                                                  MCObject rpdo2MappingParameter1Object = null, 
                                                  MCObject rpdo2MappingParameter2Object = null, 
                                                  MCObject rpdo2MappingParameter3Object = null, 
                                                  MCObject rpdo2MappingParameter4Object = null, 
                                                  MCObject rpdo2MappingParameter5Object = null, 
                                                  MCObject rpdo2MappingParameter6Object = null, 
                                                  MCObject rpdo2MappingParameter7Object = null, 
                                                  MCObject rpdo2MappingParameter8Object = null, 
                                                  MCObject rpdo3MappingParameter1Object = null, 
                                                  MCObject rpdo3MappingParameter2Object = null, 
                                                  MCObject rpdo3MappingParameter3Object = null, 
                                                  MCObject rpdo3MappingParameter4Object = null, 
                                                  MCObject rpdo3MappingParameter5Object = null, 
                                                  MCObject rpdo3MappingParameter6Object = null, 
                                                  MCObject rpdo3MappingParameter7Object = null, 
                                                  MCObject rpdo3MappingParameter8Object = null, 
                                                  MCObject rpdo4MappingParameter1Object = null, 
                                                  MCObject rpdo4MappingParameter2Object = null, 
                                                  MCObject rpdo4MappingParameter3Object = null, 
                                                  MCObject rpdo4MappingParameter4Object = null, 
                                                  MCObject rpdo4MappingParameter5Object = null, 
                                                  MCObject rpdo4MappingParameter6Object = null, 
                                                  MCObject rpdo4MappingParameter7Object = null, 
                                                  MCObject rpdo4MappingParameter8Object = null )
    {
      /* COB_ID */
      {
        // Copies object values into both PDO models slot by slot. Slots 0–3 are TPDO 1–4 and 4–7
        // are RPDO 1–4, so each SettingPDOCollection must hold at least eight entries. The
        // application model takes Value and the drive model takes SyncValue. With
        // onlyUpdateDriveModel true the application side is skipped, except for the mapped-object
        // lists. A null argument leaves that field unchanged in both models.
        var mcObjects = new List<Tuple<int, MCObject>>();
        // Slot numbers here are positions in SettingPDOCollection, not dictionary indexes. Slot 0
        // pairs with the object at 0x1800 and slot 4 with the one at 0x1400.
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4CobIdObject));

        // Both model slots are fetched before the null check, so every slot number in this list
        // must exist in both collections even when its object is null.
        foreach( Tuple<int, MCObject> tuple in mcObjects )
        {
          SettingsPDO pdo = motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          if( mcObject != null )
          {
            if( onlyUpdateDriveModel == false )
            {
              // Value is the application-side text of the object. It is parsed as an unsigned
              // 32-bit number before the flag and identifier bits are split apart.
              uint value = DataConverter.getNumericValueU32(mcObject.Value);
              // Bit 31 set means not valid, so IsActive is true only when the bit is clear. The
              // identifier is the low 11 bits: 0x80000181 gives IsActive false and COB_ID 0x181.
              pdo.IsActive = ((value & PDO_VALID_BIT_FLAG) == 0);
              pdo.COB_ID = (ushort)(value & COB_ID_BIT_FLAG);
            }

            // The drive side is refreshed from SyncValue whatever onlyUpdateDriveModel says, so a
            // write path can pass true and still get the confirmed COB-ID state here.
            uint valueSync = DataConverter.getNumericValueU32(mcObject.SyncValue);
            pdoSync.IsActive = ((valueSync & PDO_VALID_BIT_FLAG) == 0);
            pdoSync.COB_ID = (ushort)(valueSync & COB_ID_BIT_FLAG);
          }
        }
      }

      /* Transmission Type */
      {
        // Transmission type goes through the direction-aware decoder, so one register number can
        // give different enum values for TPDO and RPDO slots: 0 gives TPDOSyncAcyclic on slot 0
        // but RPDOSync on slot 4.
        var mcObjects = new List<Tuple<int, MCObject>>();
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1TransmissionTypeObject));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2TransmissionTypeObject));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3TransmissionTypeObject));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4TransmissionTypeObject));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1TransmissionTypeObject));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2TransmissionTypeObject));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3TransmissionTypeObject));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4TransmissionTypeObject));

        foreach( Tuple<int, MCObject> tuple in mcObjects )
        {
          SettingsPDO pdo = motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          if( mcObject != null )
          {
            if( onlyUpdateDriveModel == false )
            {
              UpdatePDOFromTransmissionTypeObjectValue(pdo, mcObject.Value);
            }

            // A drive value outside the decoded ranges leaves pdoSync.TransmissionType as it was,
            // so the drive model keeps the type it already had.
            UpdatePDOFromTransmissionTypeObjectValue(pdoSync, mcObject.SyncValue);
          }
        }
      }

      /* Inhibit Time */
      {
        // Only slots 0–3 appear here, so this method never changes an RPDO's InhibitTime in either
        // model.
        var mcObjects = new List<Tuple<int, MCObject>>();
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1InhibitTimeObject));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2InhibitTimeObject));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3InhibitTimeObject));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4InhibitTimeObject));

        foreach( Tuple<int, MCObject> tuple in mcObjects )
        {
          SettingsPDO pdo = motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          if( mcObject != null )
          {
            if( onlyUpdateDriveModel == false )
            {
              // The register counts tenths of a millisecond, and integer division gives whole
              // milliseconds, so 55 becomes 5.
              pdo.InhibitTime = (ushort)(DataConverter.getNumericValueU16(mcObject.Value) / 10);
            }
            // Example: a confirmed SyncValue of 100 sets the drive-side InhibitTime to 10 ms.
            pdoSync.InhibitTime = (ushort)(DataConverter.getNumericValueU16(mcObject.SyncValue) / 10 );
          }
        }
      }

      /* Event Time */
      {
        // Again TPDO slots only; an RPDO's EventTime keeps whatever both models held before.
        var mcObjects = new List<Tuple<int, MCObject>>();
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1EventTimeObject));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2EventTimeObject));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3EventTimeObject));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4EventTimeObject));

        foreach( Tuple<int, MCObject> tuple in mcObjects )
        {
          SettingsPDO pdo = motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          if( mcObject != null )
          {
            if( onlyUpdateDriveModel == false )
            {
              // Event time needs no scaling, because the model holds the same milliseconds the
              // write path sends.
              pdo.EventTime = DataConverter.getNumericValueU16(mcObject.Value);
            }
            pdoSync.EventTime = DataConverter.getNumericValueU16(mcObject.SyncValue);
          }
        }
      }
      /* Number of mapped parameters */
      {
        // Counts must be set before the mapping block below, which stops adding entries once a
        // list reaches NumberOfMappedObjects.
        var mcObjects = new List<Tuple<int, MCObject>>();
        // Each count is parsed as a single byte, and the mapping block below treats it as the
        // upper limit on the length of that PDO's list.
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1NumberOfMappedParametersObject));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2NumberOfMappedParametersObject));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3NumberOfMappedParametersObject));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4NumberOfMappedParametersObject));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1NumberOfMappedParametersObject));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2NumberOfMappedParametersObject));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3NumberOfMappedParametersObject));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4NumberOfMappedParametersObject));

        foreach( Tuple<int, MCObject> tuple in mcObjects )
        {
          SettingsPDO pdo = motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          if( mcObject != null )
          {
            if( onlyUpdateDriveModel == false )
            {
              pdo.NumberOfMappedObjects = DataConverter.getNumericValueU8(mcObject.Value);
            }
            pdoSync.NumberOfMappedObjects = DataConverter.getNumericValueU8(mcObject.SyncValue);
          }
        }
      }

      /* Mapping parameters */
      {
        // The application lists are cleared on every call, even with onlyUpdateDriveModel true,
        // and rebuilt from Value below. The drive-side lists are cleared as well and rebuilt from
        // SyncValue.
        motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[0].MappedObjects.Clear();
        // Clearing happens before the null checks below. A slot whose entry objects are all null
        // therefore ends with an empty list in both models, whatever its count says.
        motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[1].MappedObjects.Clear();
        motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[2].MappedObjects.Clear();
        motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[3].MappedObjects.Clear();
        motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[4].MappedObjects.Clear();
        motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[5].MappedObjects.Clear();
        motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[6].MappedObjects.Clear();
        motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[7].MappedObjects.Clear();
        motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[0].MappedObjects.Clear();
        motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[1].MappedObjects.Clear();
        motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[2].MappedObjects.Clear();
        motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[3].MappedObjects.Clear();
        motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[4].MappedObjects.Clear();
        motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[5].MappedObjects.Clear();
        motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[6].MappedObjects.Clear();
        motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[7].MappedObjects.Clear();

        // There are eight entries per PDO, in subindex order. The order matters because each list
        // is filled front to back and cut off at its count.
        var mcObjects = new List<Tuple<int, MCObject>>();
        // All 64 entries go into one flat list. Item1 repeats each slot number eight times, so
        // every entry finds its PDO.
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1MappingParameter1Object));
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1MappingParameter2Object));
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1MappingParameter3Object));
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1MappingParameter4Object));
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1MappingParameter5Object));
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1MappingParameter6Object));
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1MappingParameter7Object));
        mcObjects.Add(new Tuple<int, MCObject>(0, tpdo1MappingParameter8Object));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2MappingParameter1Object));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2MappingParameter2Object));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2MappingParameter3Object));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2MappingParameter4Object));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2MappingParameter5Object));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2MappingParameter6Object));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2MappingParameter7Object));
        mcObjects.Add(new Tuple<int, MCObject>(1, tpdo2MappingParameter8Object));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3MappingParameter1Object));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3MappingParameter2Object));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3MappingParameter3Object));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3MappingParameter4Object));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3MappingParameter5Object));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3MappingParameter6Object));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3MappingParameter7Object));
        mcObjects.Add(new Tuple<int, MCObject>(2, tpdo3MappingParameter8Object));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4MappingParameter1Object));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4MappingParameter2Object));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4MappingParameter3Object));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4MappingParameter4Object));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4MappingParameter5Object));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4MappingParameter6Object));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4MappingParameter7Object));
        mcObjects.Add(new Tuple<int, MCObject>(3, tpdo4MappingParameter8Object));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1MappingParameter1Object));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1MappingParameter2Object));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1MappingParameter3Object));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1MappingParameter4Object));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1MappingParameter5Object));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1MappingParameter6Object));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1MappingParameter7Object));
        mcObjects.Add(new Tuple<int, MCObject>(4, rpdo1MappingParameter8Object));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2MappingParameter1Object));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2MappingParameter2Object));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2MappingParameter3Object));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2MappingParameter4Object));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2MappingParameter5Object));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2MappingParameter6Object));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2MappingParameter7Object));
        mcObjects.Add(new Tuple<int, MCObject>(5, rpdo2MappingParameter8Object));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3MappingParameter1Object));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3MappingParameter2Object));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3MappingParameter3Object));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3MappingParameter4Object));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3MappingParameter5Object));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3MappingParameter6Object));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3MappingParameter7Object));
        mcObjects.Add(new Tuple<int, MCObject>(6, rpdo3MappingParameter8Object));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4MappingParameter1Object));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4MappingParameter2Object));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4MappingParameter3Object));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4MappingParameter4Object));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4MappingParameter5Object));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4MappingParameter6Object));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4MappingParameter7Object));
        mcObjects.Add(new Tuple<int, MCObject>(7, rpdo4MappingParameter8Object));

        // For each entry the application side is decoded from Value, then the drive side from
        // SyncValue. The two halves are independent, so one side can add an entry that the other
        // skips.
        foreach( Tuple<int, MCObject> tuple in mcObjects )
        {
          SettingsPDO pdo = motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          // Each side adds an entry only while its own list still has room.
          if( mcObject != null )
          {
            uint value = DataConverter.getNumericValueU32(mcObject.Value);

            // Entry layout: index in bits 16–31, subindex in bits 8–15, bit length in bits 0–7.
            // For example, 0x20000110 decodes to index 0x2000 and subindex 0x01.
            uint index = (MAPPING_PARAMETER_INDEX_BIT_FLAG & value) >> 16;
            uint subindex = (MAPPING_PARAMETER_SUBINDEX_BIT_FLAG & value) >> 8;

            // A value that names no known object adds nothing, so a list can end shorter than
            // NumberOfMappedObjects.
            MCObject object1 = motionController.getObjectByIndex(index.ToString(), subindex.ToString());
            // The count check means entries past the count are ignored even when they decode to
            // real objects: with a count of 2, entries 3–8 add nothing. A null lookup uses up no
            // place, so a later valid entry can take it.
            if (object1 != null && pdo.NumberOfMappedObjects > pdo.MappedObjects.Count)
            {
              // An object at subindex 0 is added under its own name. Any other subindex gets its
              // parent's name added in front, taken from the register entry with the same index.
              if( DataConverter.getNumericValueU8(object1.SubIndex) == 0 )
              {
                pdo.MappedObjects.Add(new MCObject(object1));
              }
              else
              {
                // The parent is matched numerically on Index, so hex or decimal spelling does not
                // matter. First() throws InvalidOperationException if no entry with that index has
                // an empty SubIndex.
                IEnumerable<MCObject> parents1 = motionController.RegisterList.Where<MCObject>(registerObject => (index == DataConverter.getNumericValueU32(registerObject.Index)) && registerObject.SubIndex == "");

                // parents1 is a deferred LINQ query, so each First() call scans RegisterList again
                // from the start.
                if (parents1 != null && parents1.First() != null)
                {
                  MCObject parent1 = parents1.First();
                  // Example: a parent named Parent and an object named Child give the name
                  // "[Parent]", a line break, then "Child". AddMappingParameterToSavingValues
                  // looks for that line break when it aligns rows.
                  pdo.MappedObjects.Add(new MCObject(object1) { Name = "[" + parent1.Name + "]" + Environment.NewLine + object1.Name });
                }
              }
            }

            // The drive side is decoded the same way, from SyncValue instead of Value.
            uint valueSync = DataConverter.getNumericValueU32( mcObject.SyncValue );

            uint indexSync = ( MAPPING_PARAMETER_INDEX_BIT_FLAG & valueSync ) >> 16;
            uint subindexSync = ( MAPPING_PARAMETER_SUBINDEX_BIT_FLAG & valueSync ) >> 8;

            // The same lookup as on the application side, using the decoded index and subindex as
            // decimal text.
            MCObject object2 = motionController.getObjectByIndex( indexSync.ToString(), subindexSync.ToString() );
            if( object2 != null && pdoSync.NumberOfMappedObjects > pdoSync.MappedObjects.Count )
            {
              if( DataConverter.getNumericValueU8( object2.SubIndex ) == 0 )
              {
                pdoSync.MappedObjects.Add( new MCObject( object2 ) );
              }
              else
              {
                // The same parent search as above, over the whole RegisterList, for the entry with
                // this index and an empty SubIndex.
                IEnumerable<MCObject> parents2 = motionController.RegisterList.Where<MCObject>(mcObjectSync => (indexSync == DataConverter.getNumericValueU32(mcObjectSync.Index)) && mcObjectSync.SubIndex == "");

                // As with parents1, each First() here enumerates the deferred query again.
                if( parents2 != null && parents2.First() != null )
                {
                  MCObject parent2 = parents2.First();
                  pdoSync.MappedObjects.Add( new MCObject( object2 ) { Name = "[" + parent2.Name + "]" + Environment.NewLine + object2.Name } );
                }
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps a register number to a TransmissionType by PDO direction. TPDO: 0 is synchronous
    /// acyclic, 1–240 is cyclic every that many SYNCs, 252–253 is RTR only, 254–255 is event
    /// driven. RPDO: 0–240 is synchronous and 254–255 is asynchronous. Any other number leaves
    /// TransmissionType as it was.
    /// </summary>
    private static void UpdatePDOFromTransmissionTypeObjectValue( SettingsPDO pdo, string transmissionTypeObjectValue )
    {
      // The register is parsed as 16 bits, so values above 255 still reach the switch and fall
      // outside every range.
      ushort value = DataConverter.getNumericValueU16( transmissionTypeObjectValue );
      // PDOType decides which table applies; a type other than TPDO or RPDO changes nothing.
      switch( pdo.PDOType )
      {
        case PDOType.TPDO:
          {
            // Example: 0 gives TPDOSyncAcyclic and leaves NumberOfSYNCToSendPDO untouched.
            if( value == 0 )
            {
              pdo.TransmissionType = PDOTransmissionType.TPDOSyncAcyclic;
            }
            else if( value >= 1 && value <= 240 )
            {
              pdo.TransmissionType = PDOTransmissionType.TPDOSyncCyclic;
              // NumberOfSYNCToSendPDO is set only for cyclic values; for other types it keeps its
              // previous value, which IsNotPDOSynched still compares. Example: 10 gives
              // TPDOSyncCyclic with a count of 10.
              pdo.NumberOfSYNCToSendPDO = (byte)value;
            }
            else if( value >= 252 && value <= 253 )
            {
              // Both 252 and 253 map here. Writing the type back later uses
              // GetTransmissionTypeObjectValueFromPDOSetting, which need not give back the number
              // that was read.
              pdo.TransmissionType = PDOTransmissionType.TPDORTROnly;
            }
            else if( value >= 254 && value <= 255 )
            {
              // Both 254 and 255 count as event driven, so the review row shows no difference
              // between them.
              pdo.TransmissionType = PDOTransmissionType.TPDOEventDriven;
            }
          }
          // TPDO values 241–251 match no branch and leave TransmissionType as it was.
          break;

        case PDOType.RPDO:
          {
            // For RPDOs, every value from 0 to 240 becomes the single RPDOSync type, so no SYNC
            // count is kept for receive PDOs. Values 241–253 leave the type unchanged.
            if( value >= 0 && value <= 240 )
            {
              pdo.TransmissionType = PDOTransmissionType.RPDOSync;
            }
            else if( value >= 254 && value <= 255 )
            {
              pdo.TransmissionType = PDOTransmissionType.RPDOAsync;
            }
          }
          break;
      }
    }

    /* Overriden base methods */

    protected override void GetMCObjects()
    {
      // Looks up all 96 objects by index and subindex; a lookup can yield null. If any lookup
      // throws, every field is reset to null before the exception is rethrown, so no half-filled
      // set remains.
      try
      {
        // Constants are passed as "0x"-prefixed text. Each call resolves one index and subindex
        // pair, and a pair that is not found leaves its field null.
        _tpdo1CobIdObject = _motionController.getObjectByIndex( REGISTER_TPDO1_INDEX, REGISTER_PDO_SUBINDEX_COB_ID );
        _tpdo2CobIdObject = _motionController.getObjectByIndex( REGISTER_TPDO2_INDEX, REGISTER_PDO_SUBINDEX_COB_ID );
        _tpdo3CobIdObject = _motionController.getObjectByIndex( REGISTER_TPDO3_INDEX, REGISTER_PDO_SUBINDEX_COB_ID );
        _tpdo4CobIdObject = _motionController.getObjectByIndex( REGISTER_TPDO4_INDEX, REGISTER_PDO_SUBINDEX_COB_ID );
        _rpdo1CobIdObject = _motionController.getObjectByIndex( REGISTER_RPDO1_INDEX, REGISTER_PDO_SUBINDEX_COB_ID );
        _rpdo2CobIdObject = _motionController.getObjectByIndex( REGISTER_RPDO2_INDEX, REGISTER_PDO_SUBINDEX_COB_ID );
        _rpdo3CobIdObject = _motionController.getObjectByIndex( REGISTER_RPDO3_INDEX, REGISTER_PDO_SUBINDEX_COB_ID );
        _rpdo4CobIdObject = _motionController.getObjectByIndex( REGISTER_RPDO4_INDEX, REGISTER_PDO_SUBINDEX_COB_ID );

        // Transmission types for all eight PDOs, from subindex 0x02 of the same communication
        // objects.
        _tpdo1TransmissionTypeObject = _motionController.getObjectByIndex( REGISTER_TPDO1_INDEX, REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE );
        _tpdo2TransmissionTypeObject = _motionController.getObjectByIndex( REGISTER_TPDO2_INDEX, REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE );
        _tpdo3TransmissionTypeObject = _motionController.getObjectByIndex( REGISTER_TPDO3_INDEX, REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE );
        _tpdo4TransmissionTypeObject = _motionController.getObjectByIndex( REGISTER_TPDO4_INDEX, REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE );
        _rpdo1TransmissionTypeObject = _motionController.getObjectByIndex( REGISTER_RPDO1_INDEX, REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE );
        _rpdo2TransmissionTypeObject = _motionController.getObjectByIndex( REGISTER_RPDO2_INDEX, REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE );
        _rpdo3TransmissionTypeObject = _motionController.getObjectByIndex( REGISTER_RPDO3_INDEX, REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE );
        _rpdo4TransmissionTypeObject = _motionController.getObjectByIndex( REGISTER_RPDO4_INDEX, REGISTER_PDO_SUBINDEX_TRANSMISSION_TYPE );

        // Inhibit and event times are looked up for TPDOs only; the class has no RPDO fields for
        // them.
        _tpdo1InhibitTimeObject = _motionController.getObjectByIndex( REGISTER_TPDO1_INDEX, REGISTER_PDO_SUBINDEX_INHIBIT_TIME );
        _tpdo2InhibitTimeObject = _motionController.getObjectByIndex( REGISTER_TPDO2_INDEX, REGISTER_PDO_SUBINDEX_INHIBIT_TIME );
        _tpdo3InhibitTimeObject = _motionController.getObjectByIndex( REGISTER_TPDO3_INDEX, REGISTER_PDO_SUBINDEX_INHIBIT_TIME );
        _tpdo4InhibitTimeObject = _motionController.getObjectByIndex( REGISTER_TPDO4_INDEX, REGISTER_PDO_SUBINDEX_INHIBIT_TIME );

        _tpdo1EventTimeObject = _motionController.getObjectByIndex( REGISTER_TPDO1_INDEX, REGISTER_PDO_SUBINDEX_EVENT_TIME );
        _tpdo2EventTimeObject = _motionController.getObjectByIndex( REGISTER_TPDO2_INDEX, REGISTER_PDO_SUBINDEX_EVENT_TIME );
        _tpdo3EventTimeObject = _motionController.getObjectByIndex( REGISTER_TPDO3_INDEX, REGISTER_PDO_SUBINDEX_EVENT_TIME );
        _tpdo4EventTimeObject = _motionController.getObjectByIndex( REGISTER_TPDO4_INDEX, REGISTER_PDO_SUBINDEX_EVENT_TIME );

        // Count objects sit at subindex 0 of the mapping objects, not of the communication
        // objects.
        _tpdo1NumberOfMappedParametersObject = _motionController.getObjectByIndex(REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS);
        _tpdo2NumberOfMappedParametersObject = _motionController.getObjectByIndex(REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS);
        _tpdo3NumberOfMappedParametersObject = _motionController.getObjectByIndex(REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS);
        _tpdo4NumberOfMappedParametersObject = _motionController.getObjectByIndex(REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS);
        _rpdo1NumberOfMappedParametersObject = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS);
        _rpdo2NumberOfMappedParametersObject = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS);
        _rpdo3NumberOfMappedParametersObject = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS);
        _rpdo4NumberOfMappedParametersObject = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_NUMBER_OF_MAPPED_OBJECTS);

        // Entry objects are looked up one by one for subindexes 1–8 of each mapping object, 64
        // fields in all.
        _tpdo1MappingParameter1Object = _motionController.getObjectByIndex( REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1);
        _tpdo1MappingParameter2Object = _motionController.getObjectByIndex( REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2);
        _tpdo1MappingParameter3Object = _motionController.getObjectByIndex( REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3);
        _tpdo1MappingParameter4Object = _motionController.getObjectByIndex( REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4);
        _tpdo1MappingParameter5Object = _motionController.getObjectByIndex( REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5);
        _tpdo1MappingParameter6Object = _motionController.getObjectByIndex( REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6);
        _tpdo1MappingParameter7Object = _motionController.getObjectByIndex( REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7);
        _tpdo1MappingParameter8Object = _motionController.getObjectByIndex( REGISTER_TPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8);
        _tpdo2MappingParameter1Object = _motionController.getObjectByIndex( REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1);
        _tpdo2MappingParameter2Object = _motionController.getObjectByIndex( REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2);
        _tpdo2MappingParameter3Object = _motionController.getObjectByIndex( REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3);
        _tpdo2MappingParameter4Object = _motionController.getObjectByIndex( REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4);
        _tpdo2MappingParameter5Object = _motionController.getObjectByIndex( REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5);
        _tpdo2MappingParameter6Object = _motionController.getObjectByIndex( REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6);
        _tpdo2MappingParameter7Object = _motionController.getObjectByIndex( REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7);
        _tpdo2MappingParameter8Object = _motionController.getObjectByIndex( REGISTER_TPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8);
        _tpdo3MappingParameter1Object = _motionController.getObjectByIndex( REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1);
        _tpdo3MappingParameter2Object = _motionController.getObjectByIndex( REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2);
        _tpdo3MappingParameter3Object = _motionController.getObjectByIndex( REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3);
        _tpdo3MappingParameter4Object = _motionController.getObjectByIndex( REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4);
        _tpdo3MappingParameter5Object = _motionController.getObjectByIndex( REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5);
        _tpdo3MappingParameter6Object = _motionController.getObjectByIndex( REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6);
        _tpdo3MappingParameter7Object = _motionController.getObjectByIndex( REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7);
        _tpdo3MappingParameter8Object = _motionController.getObjectByIndex( REGISTER_TPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8);
        _tpdo4MappingParameter1Object = _motionController.getObjectByIndex( REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1);
        _tpdo4MappingParameter2Object = _motionController.getObjectByIndex( REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2);
        _tpdo4MappingParameter3Object = _motionController.getObjectByIndex( REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3);
        _tpdo4MappingParameter4Object = _motionController.getObjectByIndex( REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4);
        _tpdo4MappingParameter5Object = _motionController.getObjectByIndex( REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5);
        _tpdo4MappingParameter6Object = _motionController.getObjectByIndex( REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6);
        _tpdo4MappingParameter7Object = _motionController.getObjectByIndex( REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7);
        _tpdo4MappingParameter8Object = _motionController.getObjectByIndex( REGISTER_TPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8);

        // RPDO entry lookups, the same pattern on the 0x1600 range.
        _rpdo1MappingParameter1Object = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1);
        _rpdo1MappingParameter2Object = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2);
        _rpdo1MappingParameter3Object = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3);
        _rpdo1MappingParameter4Object = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4);
        _rpdo1MappingParameter5Object = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5);
        _rpdo1MappingParameter6Object = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6);
        _rpdo1MappingParameter7Object = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7);
        _rpdo1MappingParameter8Object = _motionController.getObjectByIndex(REGISTER_RPDO1_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8);
        _rpdo2MappingParameter1Object = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1);
        _rpdo2MappingParameter2Object = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2);
        _rpdo2MappingParameter3Object = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3);
        _rpdo2MappingParameter4Object = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4);
        _rpdo2MappingParameter5Object = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5);
        _rpdo2MappingParameter6Object = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6);
        _rpdo2MappingParameter7Object = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7);
        _rpdo2MappingParameter8Object = _motionController.getObjectByIndex(REGISTER_RPDO2_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8);
        _rpdo3MappingParameter1Object = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1);
        _rpdo3MappingParameter2Object = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2);
        _rpdo3MappingParameter3Object = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3);
        _rpdo3MappingParameter4Object = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4);
        _rpdo3MappingParameter5Object = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5);
        _rpdo3MappingParameter6Object = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6);
        _rpdo3MappingParameter7Object = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7);
        _rpdo3MappingParameter8Object = _motionController.getObjectByIndex(REGISTER_RPDO3_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8);
        _rpdo4MappingParameter1Object = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_1);
        _rpdo4MappingParameter2Object = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_2);
        _rpdo4MappingParameter3Object = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_3);
        _rpdo4MappingParameter4Object = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_4);
        _rpdo4MappingParameter5Object = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_5);
        _rpdo4MappingParameter6Object = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_6);
        _rpdo4MappingParameter7Object = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_7);
        _rpdo4MappingParameter8Object = _motionController.getObjectByIndex(REGISTER_RPDO4_MAPPING_PARAMETER_INDEX, REGISTER_PDO_MAPPING_PARAMETER_SUBINDEX_OBJECT_8);
      }
      catch
      {
        // All fields are cleared, not only those assigned so far, which also drops objects kept
        // from an earlier successful call.
        _tpdo1CobIdObject = null;
        _tpdo2CobIdObject = null;
        _tpdo3CobIdObject = null;
        _tpdo4CobIdObject = null;
        _rpdo1CobIdObject = null;
        _rpdo2CobIdObject = null;
        _rpdo3CobIdObject = null;
        _rpdo4CobIdObject = null;
        _tpdo1TransmissionTypeObject = null;
        _tpdo2TransmissionTypeObject = null;
        _tpdo3TransmissionTypeObject = null;
        _tpdo4TransmissionTypeObject = null;
        _rpdo1TransmissionTypeObject = null;
        _rpdo2TransmissionTypeObject = null;
        _rpdo3TransmissionTypeObject = null;
        _rpdo4TransmissionTypeObject = null;
        _tpdo1InhibitTimeObject = null;
        _tpdo2InhibitTimeObject = null;
        _tpdo3InhibitTimeObject = null;
        _tpdo4InhibitTimeObject = null;
        _tpdo1EventTimeObject = null;
        _tpdo2EventTimeObject = null;
        _tpdo3EventTimeObject = null;
        _tpdo4EventTimeObject = null;
        _tpdo1NumberOfMappedParametersObject = null;
        _tpdo2NumberOfMappedParametersObject = null;
        _tpdo3NumberOfMappedParametersObject = null;
        _tpdo4NumberOfMappedParametersObject = null;
        _rpdo1NumberOfMappedParametersObject = null;
        _rpdo2NumberOfMappedParametersObject = null;
        _rpdo3NumberOfMappedParametersObject = null;
        _rpdo4NumberOfMappedParametersObject = null;
        _tpdo1MappingParameter1Object = null;
        _tpdo1MappingParameter2Object = null;
        _tpdo1MappingParameter3Object = null;
        _tpdo1MappingParameter4Object = null;
        _tpdo1MappingParameter5Object = null;
        _tpdo1MappingParameter6Object = null;
        _tpdo1MappingParameter7Object = null;
        _tpdo1MappingParameter8Object = null;
        _tpdo2MappingParameter1Object = null;
        _tpdo2MappingParameter2Object = null;
        _tpdo2MappingParameter3Object = null;
        _tpdo2MappingParameter4Object = null;
        _tpdo2MappingParameter5Object = null;
        _tpdo2MappingParameter6Object = null;
        _tpdo2MappingParameter7Object = null;
        _tpdo2MappingParameter8Object = null;
        _tpdo3MappingParameter1Object = null;
        _tpdo3MappingParameter2Object = null;
        _tpdo3MappingParameter3Object = null;
        _tpdo3MappingParameter4Object = null;
        _tpdo3MappingParameter5Object = null;
        _tpdo3MappingParameter6Object = null;
        _tpdo3MappingParameter7Object = null;
        _tpdo3MappingParameter8Object = null;
        _tpdo4MappingParameter1Object = null;
        _tpdo4MappingParameter2Object = null;
        _tpdo4MappingParameter3Object = null;
        _tpdo4MappingParameter4Object = null;
        _tpdo4MappingParameter5Object = null;
        _tpdo4MappingParameter6Object = null;
        _tpdo4MappingParameter7Object = null;
        _tpdo4MappingParameter8Object = null;
        _rpdo1MappingParameter1Object = null;
        _rpdo1MappingParameter2Object = null;
        _rpdo1MappingParameter3Object = null;
        _rpdo1MappingParameter4Object = null;
        _rpdo1MappingParameter5Object = null;
        _rpdo1MappingParameter6Object = null;
        _rpdo1MappingParameter7Object = null;
        _rpdo1MappingParameter8Object = null;
        _rpdo2MappingParameter1Object = null;
        _rpdo2MappingParameter2Object = null;
        _rpdo2MappingParameter3Object = null;
        _rpdo2MappingParameter4Object = null;
        _rpdo2MappingParameter5Object = null;
        _rpdo2MappingParameter6Object = null;
        _rpdo2MappingParameter7Object = null;
        _rpdo2MappingParameter8Object = null;
        _rpdo3MappingParameter1Object = null;
        _rpdo3MappingParameter2Object = null;
        _rpdo3MappingParameter3Object = null;
        _rpdo3MappingParameter4Object = null;
        _rpdo3MappingParameter5Object = null;
        _rpdo3MappingParameter6Object = null;
        _rpdo3MappingParameter7Object = null;
        _rpdo3MappingParameter8Object = null;
        _rpdo4MappingParameter1Object = null;
        _rpdo4MappingParameter2Object = null;
        _rpdo4MappingParameter3Object = null;
        _rpdo4MappingParameter4Object = null;
        _rpdo4MappingParameter5Object = null;
        _rpdo4MappingParameter6Object = null;
        _rpdo4MappingParameter7Object = null;
        _rpdo4MappingParameter8Object = null;
        // A bare throw rethrows the original exception with its stack trace, so the caller sees
        // the failing lookup and not this handler.
        throw;
      }
    }

    /// <summary>
    /// Returns true when any slot differs between the application and drive models. The loop runs
    /// over the application collection's count and uses the same index in the drive collection, so
    /// both must be equally long. Once a difference is found, || skips the remaining slots.
    /// </summary>
    protected override bool AreNotSynchedValues()
    {
      // Starts false, so an empty collection reports everything in sync.
      bool notSynchedValues = false;
      for (int i = 0; i < _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection.Count; i++)
        notSynchedValues = notSynchedValues || IsNotPDOSynched(i);

      return notSynchedValues;
    }

    /// <summary>
    /// Compares every field of one slot. For RPDO slots this class never reads InhibitTime or
    /// EventTime from the drive, so those compare whatever both models already hold.
    /// </summary>
    private bool IsNotPDOSynched(int index)
    {
      SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[index];
      SettingsPDO pdoSync = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[index];

      // The mapping comparison comes last, so its per-entry loop runs only when every scalar field
      // already matches. NumberOfSYNCToSendPDO is compared even for non-cyclic types, so two PDOs
      // that show the same type in review can still count as different here.
      return ((pdo.IsActive != pdoSync.IsActive) ||
              (pdo.COB_ID != pdoSync.COB_ID) ||
              (pdo.TransmissionType != pdoSync.TransmissionType) ||
              (pdo.NumberOfSYNCToSendPDO != pdoSync.NumberOfSYNCToSendPDO) ||
              (pdo.EventTime != pdoSync.EventTime) ||
              (pdo.InhibitTime != pdoSync.InhibitTime) ||
              IsNotMappedParametersSynched(index));
    }

    /// <summary>
    /// Mapped objects are compared by position, on Index and SubIndex only, and names are ignored.
    /// The same objects in another order count as different, while a name difference alone does
    /// not.
    /// </summary>
    private bool IsNotMappedParametersSynched(int index)
    {
      SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[index];
      SettingsPDO pdoSync = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[index];

      // A length mismatch settles the answer at once. The loop below runs only for equal lengths,
      // so index i is valid in both lists.
      bool notSynch = !(pdo.MappedObjects.Count == pdoSync.MappedObjects.Count);

      if (!notSynch)
      {
        for (int i = 0; i < pdo.MappedObjects.Count; i++)
        {
          // The |= keeps the result true once any position differs, and the loop does not stop
          // early.
          notSynch |= ((DataConverter.getNumericValueU32(pdo.MappedObjects[i].Index) != DataConverter.getNumericValueU32(pdoSync.MappedObjects[i].Index)) ||
                        DataConverter.getNumericValueU32(pdo.MappedObjects[i].SubIndex) != DataConverter.getNumericValueU8(pdoSync.MappedObjects[i].SubIndex));
        }
      }

      return notSynch;
    }

    /// <summary>
    /// No result is checked before the next read is sent. The returned collection therefore holds
    /// one result per non-null field, in the order below, up to 96 when every lookup succeeded.
    /// </summary>
    protected override ObservableCollection<MCObjectIOResult> ReadParametersFromDrive()
    {
      // Reads every object that GetMCObjects found, in a fixed order: COB-ID, transmission type,
      // inhibit time, event time, mapping count, mapping entries. Null objects are skipped and add
      // no result. RPDOs have no inhibit-time or event-time objects here.
      var results = new ObservableCollection<MCObjectIOResult>();

      // The model update at the end decodes the fields' own Value and SyncValue, not
      // result.Object, so it sees whatever these reads left in the cached objects.
      if( _tpdo1CobIdObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo1CobIdObject );
        results.Add( result );
      }
      if( _tpdo2CobIdObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo2CobIdObject );
        results.Add( result );
      }
      if( _tpdo3CobIdObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo3CobIdObject );
        results.Add( result );
      }
      if( _tpdo4CobIdObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo4CobIdObject );
        results.Add( result );
      }
      if( _rpdo1CobIdObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _rpdo1CobIdObject );
        results.Add( result );
      }
      if( _rpdo2CobIdObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _rpdo2CobIdObject );
        results.Add( result );
      }
      if( _rpdo3CobIdObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _rpdo3CobIdObject );
        results.Add( result );
      }
      if( _rpdo4CobIdObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _rpdo4CobIdObject );
        results.Add( result );
      }

      // Transmission types, TPDO 1–4 then RPDO 1–4.
      if( _tpdo1TransmissionTypeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo1TransmissionTypeObject );
        results.Add( result );
      }
      if( _tpdo2TransmissionTypeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo2TransmissionTypeObject );
        results.Add( result );
      }
      if( _tpdo3TransmissionTypeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo3TransmissionTypeObject );
        results.Add( result );
      }
      if( _tpdo4TransmissionTypeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo4TransmissionTypeObject );
        results.Add( result );
      }
      if( _rpdo1TransmissionTypeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _rpdo1TransmissionTypeObject );
        results.Add( result );
      }
      if( _rpdo2TransmissionTypeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _rpdo2TransmissionTypeObject );
        results.Add( result );
      }
      if( _rpdo3TransmissionTypeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _rpdo3TransmissionTypeObject );
        results.Add( result );
      }
      if( _rpdo4TransmissionTypeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _rpdo4TransmissionTypeObject );
        results.Add( result );
      }

      // Inhibit times, then event times, for TPDOs only.
      if( _tpdo1InhibitTimeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo1InhibitTimeObject );
        results.Add( result );
      }
      if( _tpdo2InhibitTimeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo2InhibitTimeObject );
        results.Add( result );
      }
      if( _tpdo3InhibitTimeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo3InhibitTimeObject );
        results.Add( result );
      }
      if( _tpdo4InhibitTimeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo4InhibitTimeObject );
        results.Add( result );
      }

      if( _tpdo1EventTimeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo1EventTimeObject );
        results.Add( result );
      }
      if( _tpdo2EventTimeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo2EventTimeObject );
        results.Add( result );
      }
      if( _tpdo3EventTimeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo3EventTimeObject );
        results.Add( result );
      }
      if( _tpdo4EventTimeObject != null )
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed( _tpdo4EventTimeObject );
        results.Add( result );
      }

      // Counts for all eight mapping objects are read before any entry.
      if (_tpdo1NumberOfMappedParametersObject != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1NumberOfMappedParametersObject);
        results.Add(result);
      }
      if (_tpdo2NumberOfMappedParametersObject != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2NumberOfMappedParametersObject);
        results.Add(result);
      }
      if (_tpdo3NumberOfMappedParametersObject != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3NumberOfMappedParametersObject);
        results.Add(result);
      }
      if (_tpdo4NumberOfMappedParametersObject != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4NumberOfMappedParametersObject);
        results.Add(result);
      }
      if (_rpdo1NumberOfMappedParametersObject != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1NumberOfMappedParametersObject);
        results.Add(result);
      }
      if (_rpdo2NumberOfMappedParametersObject != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2NumberOfMappedParametersObject);
        results.Add(result);
      }
      if (_rpdo3NumberOfMappedParametersObject != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3NumberOfMappedParametersObject);
        results.Add(result);
      }
      if (_rpdo4NumberOfMappedParametersObject != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4NumberOfMappedParametersObject);
        results.Add(result);
      }
      // All eight entries are read for each PDO, whatever its count. The model update then ignores
      // entries past the count.
      if (_tpdo1MappingParameter1Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1MappingParameter1Object);
        results.Add(result);
      }
      if (_tpdo1MappingParameter2Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1MappingParameter2Object);
        results.Add(result);
      }
      if (_tpdo1MappingParameter3Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1MappingParameter3Object);
        results.Add(result);
      }
      if (_tpdo1MappingParameter4Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1MappingParameter4Object);
        results.Add(result);
      }
      if (_tpdo1MappingParameter5Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1MappingParameter5Object);
        results.Add(result);
      }
      if (_tpdo1MappingParameter6Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1MappingParameter6Object);
        results.Add(result);
      }
      if (_tpdo1MappingParameter7Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1MappingParameter7Object);
        results.Add(result);
      }
      if (_tpdo1MappingParameter8Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo1MappingParameter8Object);
        results.Add(result);
      }
      if (_tpdo2MappingParameter1Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2MappingParameter1Object);
        results.Add(result);
      }
      if (_tpdo2MappingParameter2Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2MappingParameter2Object);
        results.Add(result);
      }
      if (_tpdo2MappingParameter3Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2MappingParameter3Object);
        results.Add(result);
      }
      if (_tpdo2MappingParameter4Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2MappingParameter4Object);
        results.Add(result);
      }
      if (_tpdo2MappingParameter5Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2MappingParameter5Object);
        results.Add(result);
      }
      if (_tpdo2MappingParameter6Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2MappingParameter6Object);
        results.Add(result);
      }
      if (_tpdo2MappingParameter7Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2MappingParameter7Object);
        results.Add(result);
      }
      if (_tpdo2MappingParameter8Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo2MappingParameter8Object);
        results.Add(result);
      }
      if (_tpdo3MappingParameter1Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3MappingParameter1Object);
        results.Add(result);
      }
      if (_tpdo3MappingParameter2Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3MappingParameter2Object);
        results.Add(result);
      }
      if (_tpdo3MappingParameter3Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3MappingParameter3Object);
        results.Add(result);
      }
      if (_tpdo3MappingParameter4Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3MappingParameter4Object);
        results.Add(result);
      }
      if (_tpdo3MappingParameter5Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3MappingParameter5Object);
        results.Add(result);
      }
      if (_tpdo3MappingParameter6Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3MappingParameter6Object);
        results.Add(result);
      }
      if (_tpdo3MappingParameter7Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3MappingParameter7Object);
        results.Add(result);
      }
      if (_tpdo3MappingParameter8Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo3MappingParameter8Object);
        results.Add(result);
      }
      if (_tpdo4MappingParameter1Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4MappingParameter1Object);
        results.Add(result);
      }
      if (_tpdo4MappingParameter2Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4MappingParameter2Object);
        results.Add(result);
      }
      if (_tpdo4MappingParameter3Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4MappingParameter3Object);
        results.Add(result);
      }
      if (_tpdo4MappingParameter4Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4MappingParameter4Object);
        results.Add(result);
      }
      if (_tpdo4MappingParameter5Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4MappingParameter5Object);
        results.Add(result);
      }
      if (_tpdo4MappingParameter6Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4MappingParameter6Object);
        results.Add(result);
      }
      if (_tpdo4MappingParameter7Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4MappingParameter7Object);
        results.Add(result);
      }
      if (_tpdo4MappingParameter8Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_tpdo4MappingParameter8Object);
        results.Add(result);
      }
      // RPDO entries from slot 4 on, eight per PDO in subindex order.
      if (_rpdo1MappingParameter1Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1MappingParameter1Object);
        results.Add(result);
      }
      if (_rpdo1MappingParameter2Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1MappingParameter2Object);
        results.Add(result);
      }
      if (_rpdo1MappingParameter3Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1MappingParameter3Object);
        results.Add(result);
      }
      if (_rpdo1MappingParameter4Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1MappingParameter4Object);
        results.Add(result);
      }
      if (_rpdo1MappingParameter5Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1MappingParameter5Object);
        results.Add(result);
      }
      if (_rpdo1MappingParameter6Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1MappingParameter6Object);
        results.Add(result);
      }
      if (_rpdo1MappingParameter7Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1MappingParameter7Object);
        results.Add(result);
      }
      if (_rpdo1MappingParameter8Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo1MappingParameter8Object);
        results.Add(result);
      }
      if (_rpdo2MappingParameter1Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2MappingParameter1Object);
        results.Add(result);
      }
      if (_rpdo2MappingParameter2Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2MappingParameter2Object);
        results.Add(result);
      }
      if (_rpdo2MappingParameter3Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2MappingParameter3Object);
        results.Add(result);
      }
      if (_rpdo2MappingParameter4Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2MappingParameter4Object);
        results.Add(result);
      }
      if (_rpdo2MappingParameter5Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2MappingParameter5Object);
        results.Add(result);
      }
      if (_rpdo2MappingParameter6Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2MappingParameter6Object);
        results.Add(result);
      }
      if (_rpdo2MappingParameter7Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2MappingParameter7Object);
        results.Add(result);
      }
      if (_rpdo2MappingParameter8Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo2MappingParameter8Object);
        results.Add(result);
      }
      if (_rpdo3MappingParameter1Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3MappingParameter1Object);
        results.Add(result);
      }
      if (_rpdo3MappingParameter2Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3MappingParameter2Object);
        results.Add(result);
      }
      if (_rpdo3MappingParameter3Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3MappingParameter3Object);
        results.Add(result);
      }
      if (_rpdo3MappingParameter4Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3MappingParameter4Object);
        results.Add(result);
      }
      if (_rpdo3MappingParameter5Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3MappingParameter5Object);
        results.Add(result);
      }
      if (_rpdo3MappingParameter6Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3MappingParameter6Object);
        results.Add(result);
      }
      if (_rpdo3MappingParameter7Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3MappingParameter7Object);
        results.Add(result);
      }
      if (_rpdo3MappingParameter8Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo3MappingParameter8Object);
        results.Add(result);
      }
      if (_rpdo4MappingParameter1Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4MappingParameter1Object);
        results.Add(result);
      }
      if (_rpdo4MappingParameter2Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4MappingParameter2Object);
        results.Add(result);
      }
      if (_rpdo4MappingParameter3Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4MappingParameter3Object);
        results.Add(result);
      }
      if (_rpdo4MappingParameter4Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4MappingParameter4Object);
        results.Add(result);
      }
      if (_rpdo4MappingParameter5Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4MappingParameter5Object);
        results.Add(result);
      }
      if (_rpdo4MappingParameter6Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4MappingParameter6Object);
        results.Add(result);
      }
      if (_rpdo4MappingParameter7Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4MappingParameter7Object);
        results.Add(result);
      }
      if (_rpdo4MappingParameter8Object != null)
      {
        MCObjectIOResult result = _motionController.readMCObjectFromNetworkConfirmed(_rpdo4MappingParameter8Object);
        results.Add(result);
      }

      // Both models are updated from the objects: the application model from Value and the drive
      // model from SyncValue. Results are not checked before this update and are returned as they
      // are.
      UpdateModelFromMCObjects(_motionController, false,
                               _tpdo1CobIdObject, _tpdo2CobIdObject, _tpdo3CobIdObject, _tpdo4CobIdObject,
                               _rpdo1CobIdObject, _rpdo2CobIdObject, _rpdo3CobIdObject, _rpdo4CobIdObject,
                               _tpdo1TransmissionTypeObject, _tpdo2TransmissionTypeObject, _tpdo3TransmissionTypeObject, _tpdo4TransmissionTypeObject,
                               _rpdo1TransmissionTypeObject, _rpdo2TransmissionTypeObject, _rpdo3TransmissionTypeObject, _rpdo4TransmissionTypeObject,
                               _tpdo1InhibitTimeObject, _tpdo2InhibitTimeObject, _tpdo3InhibitTimeObject, _tpdo4InhibitTimeObject,
                               _tpdo1EventTimeObject, _tpdo2EventTimeObject, _tpdo3EventTimeObject, _tpdo4EventTimeObject,
                               _tpdo1NumberOfMappedParametersObject, _tpdo2NumberOfMappedParametersObject, _tpdo3NumberOfMappedParametersObject, _tpdo4NumberOfMappedParametersObject,
                               _rpdo1NumberOfMappedParametersObject, _rpdo2NumberOfMappedParametersObject, _rpdo3NumberOfMappedParametersObject, _rpdo4NumberOfMappedParametersObject,
                               _tpdo1MappingParameter1Object, _tpdo1MappingParameter2Object, _tpdo1MappingParameter3Object, _tpdo1MappingParameter4Object, _tpdo1MappingParameter5Object, _tpdo1MappingParameter6Object, _tpdo1MappingParameter7Object, _tpdo1MappingParameter8Object,
                               _tpdo2MappingParameter1Object, _tpdo2MappingParameter2Object, _tpdo2MappingParameter3Object, _tpdo2MappingParameter4Object, _tpdo2MappingParameter5Object, _tpdo2MappingParameter6Object, _tpdo2MappingParameter7Object, _tpdo2MappingParameter8Object,
                               _tpdo3MappingParameter1Object, _tpdo3MappingParameter2Object, _tpdo3MappingParameter3Object, _tpdo3MappingParameter4Object, _tpdo3MappingParameter5Object, _tpdo3MappingParameter6Object, _tpdo3MappingParameter7Object, _tpdo3MappingParameter8Object,
                               _tpdo4MappingParameter1Object, _tpdo4MappingParameter2Object, _tpdo4MappingParameter3Object, _tpdo4MappingParameter4Object, _tpdo4MappingParameter5Object, _tpdo4MappingParameter6Object, _tpdo4MappingParameter7Object, _tpdo4MappingParameter8Object,
                               _rpdo1MappingParameter1Object, _rpdo1MappingParameter2Object, _rpdo1MappingParameter3Object, _rpdo1MappingParameter4Object, _rpdo1MappingParameter5Object, _rpdo1MappingParameter6Object, _rpdo1MappingParameter7Object, _rpdo1MappingParameter8Object,
                               _rpdo2MappingParameter1Object, _rpdo2MappingParameter2Object, _rpdo2MappingParameter3Object, _rpdo2MappingParameter4Object, _rpdo2MappingParameter5Object, _rpdo2MappingParameter6Object, _rpdo2MappingParameter7Object, _rpdo2MappingParameter8Object,
                               _rpdo3MappingParameter1Object, _rpdo3MappingParameter2Object, _rpdo3MappingParameter3Object, _rpdo3MappingParameter4Object, _rpdo3MappingParameter5Object, _rpdo3MappingParameter6Object, _rpdo3MappingParameter7Object, _rpdo3MappingParameter8Object,
                               _rpdo4MappingParameter1Object, _rpdo4MappingParameter2Object, _rpdo4MappingParameter3Object, _rpdo4MappingParameter4Object, _rpdo4MappingParameter5Object, _rpdo4MappingParameter6Object, _rpdo4MappingParameter7Object, _rpdo4MappingParameter8Object );
      // The collection holds only read results; the model update adds none.
      return results;
    }

    /// <summary>
    /// Writes the selected review rows in a fixed order: enable flag, COB-ID, transmission type,
    /// inhibit time, event time, mapping. Each write is confirmed, and its result is added in write
    /// order. Drive-side fields are refreshed from the confirmed SyncValue as each step runs and
    /// once more at the end.
    /// </summary>
    protected override ObservableCollection<MCObjectIOResult> WriteParametersToDrive( ObservableCollection<ReviewParameterInfo> reviewValues )
    {
      // Results are appended as each confirmed write finishes. Their order follows the step order
      // below, and within a step the slot order.
      var results = new ObservableCollection<MCObjectIOResult>();

      /* COB_ID and PDO enable/disable */
      ReviewParameterInfo tpdoIsActiveReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_1_ACTIVE_REVIEW_VALUE_TEXT );
      // Each review row is looked up by its display text. A PDO's rows are absent once
      // RegroupSavingValuesIfPossible has folded them into one "No changes detected" row, and then
      // nothing of that PDO is written. A row that is present is written only when its IsActive is
      // true.
      ReviewParameterInfo tpdoIsActiveReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_2_ACTIVE_REVIEW_VALUE_TEXT );
      // FirstOrDefault returns the first row with a given name, so a second row with the same name
      // would never be written.
      ReviewParameterInfo tpdoIsActiveReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_3_ACTIVE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo tpdoIsActiveReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_4_ACTIVE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo rpdoIsActiveReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == RPDO_1_ACTIVE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo rpdoIsActiveReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == RPDO_2_ACTIVE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo rpdoIsActiveReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == RPDO_3_ACTIVE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo rpdoIsActiveReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == RPDO_4_ACTIVE_REVIEW_VALUE_TEXT );
      {
        // Slot numbers 0–7 pick the same PDO in both SettingPDOCollection lists. Each tuple ties a
        // slot to its object and its review row.
        var mcObjects = new List<Tuple<int, MCObject, ReviewParameterInfo>>();
        // Each tuple ties a slot's COB-ID object to its Active row. The same COB-ID objects are
        // reused in later steps, so a Value set here carries into the COB-ID, RTR, inhibit-time
        // and mapping steps.
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(0, _tpdo1CobIdObject, tpdoIsActiveReviewValue1));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(1, _tpdo2CobIdObject, tpdoIsActiveReviewValue2));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(2, _tpdo3CobIdObject, tpdoIsActiveReviewValue3));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(3, _tpdo4CobIdObject, tpdoIsActiveReviewValue4));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(4, _rpdo1CobIdObject, rpdoIsActiveReviewValue1));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(5, _rpdo2CobIdObject, rpdoIsActiveReviewValue2));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(6, _rpdo3CobIdObject, rpdoIsActiveReviewValue3));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(7, _rpdo4CobIdObject, rpdoIsActiveReviewValue4));

        foreach( Tuple<int, MCObject, ReviewParameterInfo> tuple in mcObjects )
        {
          SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          // pdoSync is updated in place from the write's confirmed answer; pdo is only read in
          // this step.
          SettingsPDO pdoSync = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          ReviewParameterInfo reviewValue = tuple.Item3;
          if( reviewValue != null )
          {
            // Without an existing COB-ID object the slot is skipped and adds no result.
            if( reviewValue.IsActive == true && mcObject != null )
            {
              // The word starts from mcObject.Value rather than SyncValue, so only bits 31 and 30
              // can differ from what the object already held locally.
              uint value = DataConverter.getNumericValueU32(mcObject.Value);
              if( pdo.IsActive )
              {
                // Bit 31 set means the PDO is not valid (switched off), so an active PDO needs the
                // bit cleared. The rest of the COB-ID word, including the identifier bits, is
                // carried over from mcObject.Value unchanged.
                value = value & ~PDO_VALID_BIT_FLAG;
              }
              else
              {
                // Inactive in the application model: bit 31 is set. Example: 0x00000181 becomes
                // 0x80000181.
                value = value | PDO_VALID_BIT_FLAG;
              }
              // Reset the RTR bit for RTR-only transmission
              if( pdo.TransmissionType == PDOTransmissionType.TPDORTROnly )
              {
                // With bit 30 set, a TPDO does not answer remote requests, so an RTR-only PDO
                // needs the bit cleared. The transmission-type step and
                // UpdateDictionaryFromApplicationModel clear it as well.
                value = value & ~RTR_ALLOWED_BIT_FLAG;
              }
              // Value is stored as decimal text; 0x80000181 is written as 2147484033.
              mcObject.Value = value.ToString();

              // result.Object is read below for the drive's answer to this write.
              MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed( mcObject );

              /* PDO validation */
              uint synchValue = DataConverter.getNumericValueU32(result.Object.SyncValue);
              // Only the drive-side IsActive is refreshed here, from the confirmed SyncValue. The
              // drive-side COB_ID and the other fields are refreshed by the model update at the
              // end of the method.
              pdoSync.IsActive = ((synchValue & PDO_VALID_BIT_FLAG) == 0);

              results.Add( result );
            }
          }
        }
      }

      // COB-ID rows are handled after the whole Active step. A slot with both rows selected is
      // therefore written by the Active step first and then goes through the disable and rewrite
      // below.
      ReviewParameterInfo tpdoCobIDReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_1_COB_ID_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoCobIDReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_2_COB_ID_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoCobIDReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_3_COB_ID_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoCobIDReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_4_COB_ID_REVIEW_VALUE_TEXT);
      ReviewParameterInfo rpdoCobIDReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == RPDO_1_COB_ID_REVIEW_VALUE_TEXT);
      ReviewParameterInfo rpdoCobIDReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == RPDO_2_COB_ID_REVIEW_VALUE_TEXT);
      ReviewParameterInfo rpdoCobIDReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == RPDO_3_COB_ID_REVIEW_VALUE_TEXT);
      ReviewParameterInfo rpdoCobIDReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == RPDO_4_COB_ID_REVIEW_VALUE_TEXT);
      {
        var mcObjects = new List<Tuple<int, MCObject, ReviewParameterInfo>>();
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(0, _tpdo1CobIdObject, tpdoCobIDReviewValue1));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(1, _tpdo2CobIdObject, tpdoCobIDReviewValue2));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(2, _tpdo3CobIdObject, tpdoCobIDReviewValue3));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(3, _tpdo4CobIdObject, tpdoCobIDReviewValue4));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(4, _rpdo1CobIdObject, rpdoCobIDReviewValue1));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(5, _rpdo2CobIdObject, rpdoCobIDReviewValue2));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(6, _rpdo3CobIdObject, rpdoCobIDReviewValue3));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(7, _rpdo4CobIdObject, rpdoCobIDReviewValue4));

        foreach( Tuple<int, MCObject, ReviewParameterInfo> tuple in mcObjects )
        {
          SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          ReviewParameterInfo reviewValue = tuple.Item3;
          if( reviewValue != null )
          {
            if( reviewValue.IsActive == true && mcObject != null )
            {
              // Every bit above the 11-bit identifier (the valid and RTR flags) is kept, and only
              // bits 0–10 are replaced. pdo.COB_ID must not exceed 0x7FF, or it would OR into bit
              // 11 and up. Example: a word of 0x80000181 with COB_ID 0x281 becomes 0x80000281.
              uint value = DataConverter.getNumericValueU32(mcObject.Value) & ~COB_ID_BIT_FLAG;
              // UInt16.Parse of the ushort's own text gives back the same number. It is OR-ed in
              // after the old identifier bits were masked off.
              value = value | UInt16.Parse(pdo.COB_ID.ToString());

              // The PDO is switched off first, because the identifier may not change on a valid PDO.
              mcObject.Value = (DataConverter.getNumericValueU32(mcObject.Value) | PDO_VALID_BIT_FLAG).ToString();
              // Each selected slot adds two results: this disable write and the identifier write
              // below. value was computed before the disable changed mcObject.Value, so the final
              // word keeps the valid bit from before the disable. Example: word 0x00000181 with
              // COB_ID 0x281 writes 0x80000181, then 0x00000281, and ends active.
              MCObjectIOResult resultDisable = _motionController.writeMCObjectToNetworkConfirmed( mcObject );
              results.Add( resultDisable );

              mcObject.Value = value.ToString();

              MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed( mcObject );

              /* COB_ID validation */
              uint synchValue = DataConverter.getNumericValueU32(result.Object.SyncValue);
              // The drive-side identifier is taken from the confirmed SyncValue, masked to 11 bits
              // like a read.
              pdoSync.COB_ID = (ushort)(synchValue & COB_ID_BIT_FLAG);

              results.Add( result );
            }
          }
        }
      }

      /* Transmission Type */
      ReviewParameterInfo tpdoTransmissionTypeReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_1_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo tpdoTransmissionTypeReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_2_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo tpdoTransmissionTypeReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_3_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo tpdoTransmissionTypeReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_4_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo rpdoTransmissionTypeReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == RPDO_1_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo rpdoTransmissionTypeReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == RPDO_2_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo rpdoTransmissionTypeReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == RPDO_3_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT );
      ReviewParameterInfo rpdoTransmissionTypeReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == RPDO_4_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT );
      {
        var mcObjects = new List<Tuple<int, MCObject, ReviewParameterInfo, MCObject>>();
        // The COB-ID object is carried along so that an RTR-only choice can clear bit 30 on it
        // right after the type write.
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(0, _tpdo1TransmissionTypeObject, tpdoTransmissionTypeReviewValue1, _tpdo1CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(1, _tpdo2TransmissionTypeObject, tpdoTransmissionTypeReviewValue2, _tpdo2CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(2, _tpdo3TransmissionTypeObject, tpdoTransmissionTypeReviewValue3, _tpdo3CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(3, _tpdo4TransmissionTypeObject, tpdoTransmissionTypeReviewValue4, _tpdo4CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(4, _rpdo1TransmissionTypeObject, rpdoTransmissionTypeReviewValue1, _rpdo1CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(5, _rpdo2TransmissionTypeObject, rpdoTransmissionTypeReviewValue2, _rpdo2CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(6, _rpdo3TransmissionTypeObject, rpdoTransmissionTypeReviewValue3, _rpdo3CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(7, _rpdo4TransmissionTypeObject, rpdoTransmissionTypeReviewValue4, _rpdo4CobIdObject));

        foreach( Tuple<int, MCObject, ReviewParameterInfo, MCObject> tuple in mcObjects )
        {
          SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          ReviewParameterInfo reviewValue = tuple.Item3;
          // mcObjectCOBID is used only in the RTR-only branch below.
          MCObject mcObjectCOBID = tuple.Item4;
          if( reviewValue != null )
          {
            if( reviewValue.IsActive == true && mcObject != null )
            {
              // The chosen TransmissionType is turned back into the register number that
              // UpdatePDOFromTransmissionTypeObjectValue decodes.
              string transmissionTypeObjectValue = SettingsPDO.GetTransmissionTypeObjectValueFromPDOSetting( pdo );
              mcObject.Value = transmissionTypeObjectValue;
              // The type write goes out first. Its result is held back and appended after any
              // COB-ID write below.
              MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed( mcObject );

              /* Reset the RTR bit for RTR-only transmission */
              if( pdo.TransmissionType == PDOTransmissionType.TPDORTROnly && mcObject != null )
              {
                // For an RTR-only TPDO the matching COB-ID object must be present. It is written
                // with bit 30 cleared as a separate confirmed write, and its result goes into the
                // list before the transmission-type result.
                uint value = DataConverter.getNumericValueU32(mcObjectCOBID.Value);
                // Only bit 30 changes. The valid bit and the identifier stay as the earlier steps
                // left them in mcObjectCOBID.Value.
                value = value & ~RTR_ALLOWED_BIT_FLAG;
                mcObjectCOBID.Value = value.ToString();

                MCObjectIOResult result1 = _motionController.writeMCObjectToNetworkConfirmed( mcObjectCOBID );
                results.Add( result1 );
              }

              // The drive-side type is decoded from the confirmed SyncValue using the same ranges
              // as a read, so the drive side shows what the write returned.
              UpdatePDOFromTransmissionTypeObjectValue( pdoSync, result.Object.SyncValue );
              results.Add( result );
            }
          }
        }
      }

      /* Inhibit Time */
      ReviewParameterInfo tpdoInhibitTimeReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_1_INHIBIT_TIME_REVIEW_VALUE_TEXT );
      ReviewParameterInfo tpdoInhibitTimeReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_2_INHIBIT_TIME_REVIEW_VALUE_TEXT );
      ReviewParameterInfo tpdoInhibitTimeReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_3_INHIBIT_TIME_REVIEW_VALUE_TEXT );
      ReviewParameterInfo tpdoInhibitTimeReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>( value => value.Name == TPDO_4_INHIBIT_TIME_REVIEW_VALUE_TEXT );
      {
        var mcObjects = new List<Tuple<int, MCObject, ReviewParameterInfo, MCObject>>();
        // The COB-ID object is carried along because the PDO is disabled and then restored around
        // the inhibit-time write.
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(0, _tpdo1InhibitTimeObject, tpdoInhibitTimeReviewValue1, _tpdo1CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(1, _tpdo2InhibitTimeObject, tpdoInhibitTimeReviewValue2, _tpdo2CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(2, _tpdo3InhibitTimeObject, tpdoInhibitTimeReviewValue3, _tpdo3CobIdObject));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo, MCObject>(3, _tpdo4InhibitTimeObject, tpdoInhibitTimeReviewValue4, _tpdo4CobIdObject));

        foreach( Tuple<int, MCObject, ReviewParameterInfo, MCObject> tuple in mcObjects )
        {
          SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          ReviewParameterInfo reviewValue = tuple.Item3;
          MCObject mcObjectCOBID = tuple.Item4;
          if( reviewValue != null )
          {
            // This step needs both the inhibit-time object and the COB-ID object, since the PDO is
            // switched off and on again around the write. If either is null, the slot is skipped
            // and adds no result.
            if( reviewValue.IsActive == true && mcObject != null && mcObjectCOBID != null )
            {
              /* Disable again to set the new time */
              uint value = DataConverter.getNumericValueU32(mcObjectCOBID.Value);
              // The inhibit time is written only while the PDO is switched off (bit 31 set),
              // because CANopen does not allow changing it on a valid PDO. This disable write goes
              // out even when the PDO is already inactive.
              value = value | PDO_VALID_BIT_FLAG;
              mcObjectCOBID.Value = value.ToString();
              // Each selected slot adds three results: this disable write, the inhibit-time write
              // and the re-enable write.
              MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed( mcObjectCOBID );
              results.Add( result );

              // The register counts tenths of a millisecond while InhibitTime holds milliseconds,
              // so 5 ms is written as 50. Only InhibitTime values up to 6553 keep the product
              // within 16 bits.
              mcObject.Value = (pdo.InhibitTime * 10).ToString();
              // Example: an InhibitTime of 5 ms is sent as "50", and the drive's confirmed
              // SyncValue then sets the drive-side InhibitTime.
              MCObjectIOResult resultInhibitTime = _motionController.writeMCObjectToNetworkConfirmed( mcObject );
              // Reading back divides by 10 with integer truncation, so a drive value of 55 shows
              // as 5 ms.
              pdoSync.InhibitTime = (ushort)(DataConverter.getNumericValueU16(resultInhibitTime.Object.SyncValue) / 10);
              results.Add( resultInhibitTime );

              /* Enable again if deactivated */
              value = DataConverter.getNumericValueU32(mcObjectCOBID.Value);
              // The restored state comes from the application model, so the PDO ends enabled only
              // if pdo.IsActive is set, whatever it was before the disable write.
              if( pdo.IsActive )
              {
                // value was reloaded from mcObjectCOBID.Value, which still holds the disabled
                // word. Clearing bit 31 turns 0x80000181 back into 0x00000181.
                value = value & ~PDO_VALID_BIT_FLAG;
              }
              else
              {
                value = value | PDO_VALID_BIT_FLAG;
              }
              mcObjectCOBID.Value = value.ToString();
              result = _motionController.writeMCObjectToNetworkConfirmed( mcObjectCOBID );
              results.Add( result );
            }
          }
        }
      }

      /* Event Time */
      ReviewParameterInfo tpdoEventTimeReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_1_EVENT_TIME_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoEventTimeReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_2_EVENT_TIME_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoEventTimeReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_3_EVENT_TIME_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoEventTimeReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_4_EVENT_TIME_REVIEW_VALUE_TEXT);
      {
        var mcObjects = new List<Tuple<int, MCObject, ReviewParameterInfo>>();
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(0, _tpdo1EventTimeObject, tpdoEventTimeReviewValue1));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(1, _tpdo2EventTimeObject, tpdoEventTimeReviewValue2));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(2, _tpdo3EventTimeObject, tpdoEventTimeReviewValue3));
        mcObjects.Add(new Tuple<int, MCObject, ReviewParameterInfo>(3, _tpdo4EventTimeObject, tpdoEventTimeReviewValue4));

        foreach( Tuple<int, MCObject, ReviewParameterInfo> tuple in mcObjects )
        {
          SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
          SettingsPDO pdoSync = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
          MCObject mcObject = tuple.Item2;
          ReviewParameterInfo reviewValue = tuple.Item3;
          if( reviewValue != null )
          {
            if( reviewValue.IsActive == true && mcObject != null )
            {
              // The event timer is written in milliseconds as is. Unlike the inhibit time, the PDO
              // is not switched off first.
              mcObject.Value = pdo.EventTime.ToString();
              // Each selected slot adds one result, and the drive-side EventTime is taken directly
              // from the confirmed SyncValue with no scaling.
              MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed( mcObject );
              pdoSync.EventTime = DataConverter.getNumericValueU16(result.Object.SyncValue);
              results.Add( result );
            }
          }
        }
      }

      /* Mapping objects - Setting the MCObject values */
      ReviewParameterInfo tpdoMappingObjectsReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_1_MAPPING_OBJECT_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoMappingObjectsReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_2_MAPPING_OBJECT_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoMappingObjectsReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_3_MAPPING_OBJECT_REVIEW_VALUE_TEXT);
      ReviewParameterInfo tpdoMappingObjectsReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == TPDO_4_MAPPING_OBJECT_REVIEW_VALUE_TEXT);
      ReviewParameterInfo rpdoMappingObjectsReviewValue1 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == RPDO_1_MAPPING_OBJECT_REVIEW_VALUE_TEXT);
      ReviewParameterInfo rpdoMappingObjectsReviewValue2 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == RPDO_2_MAPPING_OBJECT_REVIEW_VALUE_TEXT);
      ReviewParameterInfo rpdoMappingObjectsReviewValue3 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == RPDO_3_MAPPING_OBJECT_REVIEW_VALUE_TEXT);
      ReviewParameterInfo rpdoMappingObjectsReviewValue4 = reviewValues.FirstOrDefault<ReviewParameterInfo>(value => value.Name == RPDO_4_MAPPING_OBJECT_REVIEW_VALUE_TEXT);
      // The outer list is built in slot order, so position k holds the eight entry objects of slot
      // k; the tuples below depend on this.
      var MCObjectsMappedParameters = new List<List<MCObject>>();
      MCObjectsMappedParameters.Add(new List<MCObject>() { _tpdo1MappingParameter1Object, _tpdo1MappingParameter2Object, _tpdo1MappingParameter3Object, _tpdo1MappingParameter4Object, _tpdo1MappingParameter5Object, _tpdo1MappingParameter6Object, _tpdo1MappingParameter7Object, _tpdo1MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _tpdo2MappingParameter1Object, _tpdo2MappingParameter2Object, _tpdo2MappingParameter3Object, _tpdo2MappingParameter4Object, _tpdo2MappingParameter5Object, _tpdo2MappingParameter6Object, _tpdo2MappingParameter7Object, _tpdo2MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _tpdo3MappingParameter1Object, _tpdo3MappingParameter2Object, _tpdo3MappingParameter3Object, _tpdo3MappingParameter4Object, _tpdo3MappingParameter5Object, _tpdo3MappingParameter6Object, _tpdo3MappingParameter7Object, _tpdo3MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _tpdo4MappingParameter1Object, _tpdo4MappingParameter2Object, _tpdo4MappingParameter3Object, _tpdo4MappingParameter4Object, _tpdo4MappingParameter5Object, _tpdo4MappingParameter6Object, _tpdo4MappingParameter7Object, _tpdo4MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _rpdo1MappingParameter1Object, _rpdo1MappingParameter2Object, _rpdo1MappingParameter3Object, _rpdo1MappingParameter4Object, _rpdo1MappingParameter5Object, _rpdo1MappingParameter6Object, _rpdo1MappingParameter7Object, _rpdo1MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _rpdo2MappingParameter1Object, _rpdo2MappingParameter2Object, _rpdo2MappingParameter3Object, _rpdo2MappingParameter4Object, _rpdo2MappingParameter5Object, _rpdo2MappingParameter6Object, _rpdo2MappingParameter7Object, _rpdo2MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _rpdo3MappingParameter1Object, _rpdo3MappingParameter2Object, _rpdo3MappingParameter3Object, _rpdo3MappingParameter4Object, _rpdo3MappingParameter5Object, _rpdo3MappingParameter6Object, _rpdo3MappingParameter7Object, _rpdo3MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _rpdo4MappingParameter1Object, _rpdo4MappingParameter2Object, _rpdo4MappingParameter3Object, _rpdo4MappingParameter4Object, _rpdo4MappingParameter5Object, _rpdo4MappingParameter6Object, _rpdo4MappingParameter7Object, _rpdo4MappingParameter8Object });

      // Each tuple ties a slot to its count object, its eight entry objects in subindex order, its
      // COB-ID object for the disable and enable steps, and its review row.
      var mcObjectsMappedParameters = new List<Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>>();
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>(0, _tpdo1NumberOfMappedParametersObject, MCObjectsMappedParameters[0], _tpdo1CobIdObject, tpdoMappingObjectsReviewValue1));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>(1, _tpdo2NumberOfMappedParametersObject, MCObjectsMappedParameters[1], _tpdo2CobIdObject, tpdoMappingObjectsReviewValue2));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>(2, _tpdo3NumberOfMappedParametersObject, MCObjectsMappedParameters[2], _tpdo3CobIdObject, tpdoMappingObjectsReviewValue3));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>(3, _tpdo4NumberOfMappedParametersObject, MCObjectsMappedParameters[3], _tpdo4CobIdObject, tpdoMappingObjectsReviewValue4));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>(4, _rpdo1NumberOfMappedParametersObject, MCObjectsMappedParameters[4], _rpdo1CobIdObject, rpdoMappingObjectsReviewValue1));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>(5, _rpdo2NumberOfMappedParametersObject, MCObjectsMappedParameters[5], _rpdo2CobIdObject, rpdoMappingObjectsReviewValue2));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>(6, _rpdo3NumberOfMappedParametersObject, MCObjectsMappedParameters[6], _rpdo3CobIdObject, rpdoMappingObjectsReviewValue3));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo>(7, _rpdo4NumberOfMappedParametersObject, MCObjectsMappedParameters[7], _rpdo4CobIdObject, rpdoMappingObjectsReviewValue4));

      // Slots are handled one at a time. Each goes through disable, zero count, entries, new
      // count, re-enable and read-back before the next slot starts.
      foreach (Tuple<int, MCObject, List<MCObject>, MCObject, ReviewParameterInfo> tuple in mcObjectsMappedParameters)
      {
        SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
        SettingsPDO pdoSync = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[tuple.Item1];
        MCObject mcObject = tuple.Item2;
        List<MCObject> mcObjectsMappedParameter = tuple.Item3;
        MCObject mcObjectCOBID = tuple.Item4;
        ReviewParameterInfo reviewValue = tuple.Item5;
        if (reviewValue != null)
        {
          // The count object and the COB-ID object must both exist; otherwise the mapping of that
          // slot is left untouched.
          if (reviewValue.IsActive == true && mcObject != null && mcObjectCOBID != null)
          {
            /* Disable the TPDO. Object shall be disabled before modifying any parameter */
            uint tpdoValue = DataConverter.getNumericValueU32(mcObjectCOBID.Value);
            // The PDO is switched off by setting bit 31 before its mapping is touched, because
            // CANopen only allows mapping changes while the PDO is not valid. This disable write
            // goes out even when the application model has the PDO inactive.
            tpdoValue = tpdoValue | PDO_VALID_BIT_FLAG;
            mcObjectCOBID.Value = tpdoValue.ToString();
            // This disable write is the first of n + 4 results for a slot with n mapped objects:
            // disable, zero count, n entries, new count and re-enable. The read-backs further down
            // add no results, so two mapped objects give six results.
            MCObjectIOResult result = _motionController.writeMCObjectToNetworkConfirmed(mcObjectCOBID);
            results.Add(result);

            /* Delete the Mapping Parameters from Amplifier */
            mcObject.Value = "0".ToString();
            // Subindex 0 is set to zero before any entry is rewritten, because a mapping entry may
            // only change while the count is zero. The real count is written last, once every
            // entry is in place.
            MCObjectIOResult result2 = _motionController.writeMCObjectToNetworkConfirmed( mcObject );
            results.Add( result2 );

            /* Write the new mapping parameters, subIndex 1...n */
            byte i = 0;
            // Entries go to subindex 1, 2, … in the order of pdo.MappedObjects, so list order is
            // mapping order. The entry objects are used without a null check, so all of them must
            // have been found. At most eight mapped objects fit: a ninth would index past the
            // eight-entry list and throw.
            foreach (MCObject objMapped in pdo.MappedObjects)
            {
              // Index and subindex are parsed from the mapped object's own text fields. The index
              // must fit in 16 bits and the subindex in 8.
              UInt16 index = DataConverter.getNumericValueU16(objMapped.Index);
              byte subindex = DataConverter.getNumericValueU8(objMapped.SubIndex);
              // DataByteSize counts bytes and the entry wants bits, hence the factor 8. The cast
              // to byte holds sizes up to 31 bytes; 32 bytes would give 256 and wrap to 0.
              uint numberBitMapping = (byte)(DataConverter.getNumericValueU8(objMapped.DataByteSize) * 8);
              // Worked example: index 0x2000, subindex 0x01 and DataByteSize 2 give a length of 16
              // bits. The entry is 0x20000110, written as the decimal text 536871184.
              uint resultMappingParameter = (UInt32)(numberBitMapping | (subindex << 8) | ((UInt32)index << 16));
              // i counts the entries written so far, so the first mapped object goes to the
              // subindex-1 object at list position 0.
              mcObjectsMappedParameter[i].Value = resultMappingParameter.ToString();
              MCObjectIOResult result3 = _motionController.writeMCObjectToNetworkConfirmed(mcObjectsMappedParameter[i]);
              results.Add( result3 );
              i++;
            }

            /* Setting the new number of mapped parameters to SubIndex = 0*/
            mcObject.Value = i.ToString();    // i is the number of Mapped Objects
            // The count equals the number of entries written above, so a PDO with no mapped
            // objects ends with count 0. Both models take their count from this write's result:
            // the application side from Value, the drive side from SyncValue.
            MCObjectIOResult result4 = _motionController.writeMCObjectToNetworkConfirmed( mcObject );
            // The application count is overwritten from the written Value, so it equals the number
            // of entries written here, whatever NumberOfMappedObjects held before.
            pdo.NumberOfMappedObjects = DataConverter.getNumericValueU8(result4.Object.Value);
            // The drive count sets the limit for the read-back loop below, which stops once the
            // list holds that many entries.
            pdoSync.NumberOfMappedObjects = DataConverter.getNumericValueU8(result4.Object.SyncValue);
            results.Add( result4 );

            /* Restore the unused mapping parameters */
            for (; i < mcObjectsMappedParameter.Count; i++)
            {
              // Unused entry objects only get their local Value reset to the last drive value, and
              // nothing is written for them. The drive keeps its old contents beyond the new
              // count, and afterwards Value and SyncValue agree for every slot past it.
              mcObjectsMappedParameter[i].Value = mcObjectsMappedParameter[i].SyncValue;
            }

            /* Enable the TPDO */
            tpdoValue = DataConverter.getNumericValueU32(mcObjectCOBID.Value);
            // Re-enabling follows pdo.IsActive from the application model, not the state the PDO
            // had before this write. So this step can also turn a PDO on or off when its Active
            // row was not selected.
            if( pdo.IsActive )
            {
              tpdoValue = tpdoValue & ~PDO_VALID_BIT_FLAG;
            }
            else
            {
              tpdoValue = tpdoValue | PDO_VALID_BIT_FLAG;
            }
            mcObjectCOBID.Value = tpdoValue.ToString();
            // This write comes after the count write, so if it turns the PDO on, the full new
            // mapping is already in place.
            MCObjectIOResult result5 = _motionController.writeMCObjectToNetworkConfirmed(mcObjectCOBID);
            results.Add( result5 );

            /* Build the pdoSync.MappedObjects[i] with the new "Written" values */
            pdoSync.MappedObjects.Clear();
            // The drive-side list is rebuilt from fresh reads of the entry objects rather than
            // from what was just written, so it shows what the drive returned. Reads stop once the
            // list reaches pdoSync.NumberOfMappedObjects; later entry objects are not read.
            foreach (MCObject objMapped in mcObjectsMappedParameter)
            {
              // With a drive count of 0 nothing is read, and the drive-side list stays empty.
              if (pdoSync.NumberOfMappedObjects > pdoSync.MappedObjects.Count)
              {
                // Each entry is read back from the drive, and only the SyncValue of that read is
                // decoded.
                MCObjectIOResult mappedEntryResult = _motionController.readMCObjectFromNetworkConfirmed(objMapped);
                uint mappingEntry = DataConverter.getNumericValueU32(mappedEntryResult.Object.SyncValue);
                // This is the reverse of the packing above: 0x20000110 gives index 0x2000 and
                // subindex 0x01. The bit length in the low byte plays no part in the lookup.
                UInt16 indexSync = (UInt16)((MAPPING_PARAMETER_INDEX_BIT_FLAG & mappingEntry) >> 16);
                byte subindexSync = (byte)((MAPPING_PARAMETER_SUBINDEX_BIT_FLAG & mappingEntry) >> 8);
                // Index and subindex are passed as decimal text here, unlike the "0x" constants
                // that GetMCObjects passes to getObjectByIndex.
                MCObject objParameter = _motionController.getObjectByIndex( indexSync.ToString(), subindexSync.ToString() );
                // An entry that names no known object adds nothing, but the next entry object is
                // still read, so a later valid entry can fill the place.
                if( objParameter != null )
                {
                  // An object at subindex 0 is listed under its own name. Any other subindex is
                  // listed as "[parent name]", a line break, then its own name, where the parent
                  // is the register entry with the same index and an empty SubIndex.
                  // AddMappingParameterToSavingValues relies on that line break to line up its
                  // rows.
                  if( DataConverter.getNumericValueU8( objParameter.SubIndex ) == 0 )
                  {
                    pdoSync.MappedObjects.Add( new MCObject( objParameter ) );
                  }
                  else
                  {
                    // A deferred LINQ query as in the read path; each First() below runs it over
                    // RegisterList again.
                    IEnumerable<MCObject> parents = _motionController.RegisterList.Where<MCObject>(mcObjectSync => (indexSync == DataConverter.getNumericValueU32(mcObjectSync.Index)) && mcObjectSync.SubIndex == "");

                    // First() throws InvalidOperationException when no register entry has this
                    // index with an empty SubIndex. Such a parent entry must therefore exist for
                    // every mapped object with a nonzero subindex.
                    if( parents != null && parents.First() != null )
                    {
                      MCObject parent = parents.First();
                      pdoSync.MappedObjects.Add( new MCObject( objParameter ) { Name = "[" + parent.Name + "]" + Environment.NewLine + objParameter.Name } );
                    }
                  }
                }
              }
            }
          }
        }
      }

      // Refreshes the drive model from every object's SyncValue. The application model is left
      // alone except for MappedObjects, which UpdateModelFromMCObjects always clears and rebuilds
      // from Value.
      UpdateModelFromMCObjects(_motionController, true,
                               _tpdo1CobIdObject, _tpdo2CobIdObject, _tpdo3CobIdObject, _tpdo4CobIdObject,
                               _rpdo1CobIdObject, _rpdo2CobIdObject, _rpdo3CobIdObject, _rpdo4CobIdObject,
                               _tpdo1TransmissionTypeObject, _tpdo2TransmissionTypeObject, _tpdo3TransmissionTypeObject, _tpdo4TransmissionTypeObject,
                               _rpdo1TransmissionTypeObject, _rpdo2TransmissionTypeObject, _rpdo3TransmissionTypeObject, _rpdo4TransmissionTypeObject,
                               _tpdo1InhibitTimeObject, _tpdo2InhibitTimeObject, _tpdo3InhibitTimeObject, _tpdo4InhibitTimeObject,
                               _tpdo1EventTimeObject, _tpdo2EventTimeObject, _tpdo3EventTimeObject, _tpdo4EventTimeObject,
                               _tpdo1NumberOfMappedParametersObject, _tpdo2NumberOfMappedParametersObject, _tpdo3NumberOfMappedParametersObject, _tpdo4NumberOfMappedParametersObject,
                               _rpdo1NumberOfMappedParametersObject, _rpdo2NumberOfMappedParametersObject, _rpdo3NumberOfMappedParametersObject, _rpdo4NumberOfMappedParametersObject,
                               _tpdo1MappingParameter1Object, _tpdo1MappingParameter2Object, _tpdo1MappingParameter3Object, _tpdo1MappingParameter4Object, _tpdo1MappingParameter5Object, _tpdo1MappingParameter6Object, _tpdo1MappingParameter7Object, _tpdo1MappingParameter8Object,
                               _tpdo2MappingParameter1Object, _tpdo2MappingParameter2Object, _tpdo2MappingParameter3Object, _tpdo2MappingParameter4Object, _tpdo2MappingParameter5Object, _tpdo2MappingParameter6Object, _tpdo2MappingParameter7Object, _tpdo2MappingParameter8Object,
                               _tpdo3MappingParameter1Object, _tpdo3MappingParameter2Object, _tpdo3MappingParameter3Object, _tpdo3MappingParameter4Object, _tpdo3MappingParameter5Object, _tpdo3MappingParameter6Object, _tpdo3MappingParameter7Object, _tpdo3MappingParameter8Object,
                               _tpdo4MappingParameter1Object, _tpdo4MappingParameter2Object, _tpdo4MappingParameter3Object, _tpdo4MappingParameter4Object, _tpdo4MappingParameter5Object, _tpdo4MappingParameter6Object, _tpdo4MappingParameter7Object, _tpdo4MappingParameter8Object,
                               _rpdo1MappingParameter1Object, _rpdo1MappingParameter2Object, _rpdo1MappingParameter3Object, _rpdo1MappingParameter4Object, _rpdo1MappingParameter5Object, _rpdo1MappingParameter6Object, _rpdo1MappingParameter7Object, _rpdo1MappingParameter8Object,
                               _rpdo2MappingParameter1Object, _rpdo2MappingParameter2Object, _rpdo2MappingParameter3Object, _rpdo2MappingParameter4Object, _rpdo2MappingParameter5Object, _rpdo2MappingParameter6Object, _rpdo2MappingParameter7Object, _rpdo2MappingParameter8Object,
                               _rpdo3MappingParameter1Object, _rpdo3MappingParameter2Object, _rpdo3MappingParameter3Object, _rpdo3MappingParameter4Object, _rpdo3MappingParameter5Object, _rpdo3MappingParameter6Object, _rpdo3MappingParameter7Object, _rpdo3MappingParameter8Object,
                               _rpdo4MappingParameter1Object, _rpdo4MappingParameter2Object, _rpdo4MappingParameter3Object, _rpdo4MappingParameter4Object, _rpdo4MappingParameter5Object, _rpdo4MappingParameter6Object, _rpdo4MappingParameter7Object, _rpdo4MappingParameter8Object );

      // The returned results cover only the writes; the mapping read-backs above are not included.
      return results;
    }

    /// <summary>
    /// Pushes the application model into the object dictionary through setObjectValue, in the same
    /// field order as the write path. The disable and zero-count steps around inhibit time and
    /// mapping are not used here. Objects that GetMCObjects did not find are skipped for every
    /// field except mapping.
    /// </summary>
    protected override void UpdateDictionaryFromApplicationModel()
    {
      // No review rows are consulted here, unlike the write path. Every slot whose object was
      // found is set from the application model.
      var mcObjectsPDO = new List<Tuple<int, MCObject>>();
      mcObjectsPDO.Add(new Tuple<int, MCObject>(0, _tpdo1CobIdObject));
      mcObjectsPDO.Add(new Tuple<int, MCObject>(1, _tpdo2CobIdObject));
      mcObjectsPDO.Add(new Tuple<int, MCObject>(2, _tpdo3CobIdObject));
      mcObjectsPDO.Add(new Tuple<int, MCObject>(3, _tpdo4CobIdObject));
      mcObjectsPDO.Add(new Tuple<int, MCObject>(4, _rpdo1CobIdObject));
      mcObjectsPDO.Add(new Tuple<int, MCObject>(5, _rpdo2CobIdObject));
      mcObjectsPDO.Add(new Tuple<int, MCObject>(6, _rpdo3CobIdObject));
      mcObjectsPDO.Add(new Tuple<int, MCObject>(7, _rpdo4CobIdObject));

      foreach( Tuple<int, MCObject> tuple in mcObjectsPDO )
      {
        SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
        MCObject pdoObject = tuple.Item2;
        if( pdoObject != null )
        {
          // This is the same merge as the write path: the low 11 bits come from pdo.COB_ID, bit 31
          // from IsActive, and bit 30 is cleared for RTR-only. Example: an active COB_ID 0x181 on
          // a word of 0xC0000000 gives 0x40000181, or 0x00000181 when RTR-only.
          uint value = (DataConverter.getNumericValueU32(pdoObject.Value) & ~COB_ID_BIT_FLAG) | UInt16.Parse(pdo.COB_ID.ToString());
          if( pdo.IsActive )
          {
            value = value & ~PDO_VALID_BIT_FLAG;
          }
          else
          {
            value = value | PDO_VALID_BIT_FLAG;
          }
          // Reset the RTR bit for RTR-only transmission
          if( pdo.TransmissionType == PDOTransmissionType.TPDORTROnly )
          {
            value = value & ~RTR_ALLOWED_BIT_FLAG;
          }
          // One set per slot, with no disable step before the identifier changes, unlike
          // WriteParametersToDrive.
          _motionController.setObjectValue( pdoObject, value.ToString() );
        }
      }

      // Transmission type objects paired with their COB-ID objects, as in the write path.
      var mcObjectsTT = new List<Tuple<int, MCObject, MCObject>>();
      mcObjectsTT.Add(new Tuple<int, MCObject, MCObject>(0, _tpdo1TransmissionTypeObject, _tpdo1CobIdObject));
      mcObjectsTT.Add(new Tuple<int, MCObject, MCObject>(1, _tpdo2TransmissionTypeObject, _tpdo2CobIdObject));
      mcObjectsTT.Add(new Tuple<int, MCObject, MCObject>(2, _tpdo3TransmissionTypeObject, _tpdo3CobIdObject));
      mcObjectsTT.Add(new Tuple<int, MCObject, MCObject>(3, _tpdo4TransmissionTypeObject, _tpdo4CobIdObject));
      mcObjectsTT.Add(new Tuple<int, MCObject, MCObject>(4, _rpdo1TransmissionTypeObject, _rpdo1CobIdObject));
      mcObjectsTT.Add(new Tuple<int, MCObject, MCObject>(5, _rpdo2TransmissionTypeObject, _rpdo2CobIdObject));
      mcObjectsTT.Add(new Tuple<int, MCObject, MCObject>(6, _rpdo3TransmissionTypeObject, _rpdo3CobIdObject));
      mcObjectsTT.Add(new Tuple<int, MCObject, MCObject>(7, _rpdo4TransmissionTypeObject, _rpdo4CobIdObject));

      foreach( Tuple<int, MCObject, MCObject> tuple in mcObjectsTT )
      {
        SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
        MCObject tTObject = tuple.Item2;
        MCObject cobIDObject = tuple.Item3;
        if( tTObject != null )
        {
          string transmissionTypeObjectValue = SettingsPDO.GetTransmissionTypeObjectValueFromPDOSetting( pdo );
          _motionController.setObjectValue( tTObject, transmissionTypeObjectValue );
          // A null COB-ID object is checked here and just skips the RTR step.
          if( pdo.TransmissionType == PDOTransmissionType.TPDORTROnly && cobIDObject != null )
          {
            // Bit 30 is cleared again on the COB-ID object's current Value.
            uint value = (DataConverter.getNumericValueU32(cobIDObject.Value) & ~RTR_ALLOWED_BIT_FLAG);
            // This repeats the bit-30 clear from the COB-ID loop above, reading cobIDObject.Value
            // again.
            _motionController.setObjectValue( cobIDObject, value.ToString() );
          }
        }
      }

      var mcObjectsIT = new List<Tuple<int, MCObject>>();
      mcObjectsIT.Add(new Tuple<int, MCObject>(0, _tpdo1InhibitTimeObject));
      mcObjectsIT.Add(new Tuple<int, MCObject>(1, _tpdo2InhibitTimeObject));
      mcObjectsIT.Add(new Tuple<int, MCObject>(2, _tpdo3InhibitTimeObject));
      mcObjectsIT.Add(new Tuple<int, MCObject>(3, _tpdo4InhibitTimeObject));

      foreach( Tuple<int, MCObject> tuple in mcObjectsIT )
      {
        SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
        MCObject tOObject = tuple.Item2;
        if( tOObject != null )
        {
          // Same ×10 scaling as the write path, so 5 ms is stored as 50.
          _motionController.setObjectValue( tOObject, (pdo.InhibitTime * 10).ToString() );
        }
      }

      var mcObjectsET = new List<Tuple<int, MCObject>>();
      mcObjectsET.Add(new Tuple<int, MCObject>(0, _tpdo1EventTimeObject));
      mcObjectsET.Add(new Tuple<int, MCObject>(1, _tpdo2EventTimeObject));
      mcObjectsET.Add(new Tuple<int, MCObject>(2, _tpdo3EventTimeObject));
      mcObjectsET.Add(new Tuple<int, MCObject>(3, _tpdo4EventTimeObject));

      foreach( Tuple<int, MCObject> tuple in mcObjectsET )
      {
        SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
        MCObject eTObject = tuple.Item2;
        if( eTObject != null )
        {
          // Event time is set in milliseconds with no scaling, matching the read path.
          _motionController.setObjectValue( eTObject, pdo.EventTime.ToString() );
        }
      }

      // Built in slot order like the write path, so position k pairs with slot k below.
      var MCObjectsMappedParameters = new List< List <MCObject>>();

      MCObjectsMappedParameters.Add(new List<MCObject>() { _tpdo1MappingParameter1Object, _tpdo1MappingParameter2Object, _tpdo1MappingParameter3Object, _tpdo1MappingParameter4Object, _tpdo1MappingParameter5Object, _tpdo1MappingParameter6Object, _tpdo1MappingParameter7Object, _tpdo1MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _tpdo2MappingParameter1Object, _tpdo2MappingParameter2Object, _tpdo2MappingParameter3Object, _tpdo2MappingParameter4Object, _tpdo2MappingParameter5Object, _tpdo2MappingParameter6Object, _tpdo2MappingParameter7Object, _tpdo2MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _tpdo3MappingParameter1Object, _tpdo3MappingParameter2Object, _tpdo3MappingParameter3Object, _tpdo3MappingParameter4Object, _tpdo3MappingParameter5Object, _tpdo3MappingParameter6Object, _tpdo3MappingParameter7Object, _tpdo3MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _tpdo4MappingParameter1Object, _tpdo4MappingParameter2Object, _tpdo4MappingParameter3Object, _tpdo4MappingParameter4Object, _tpdo4MappingParameter5Object, _tpdo4MappingParameter6Object, _tpdo4MappingParameter7Object, _tpdo4MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _rpdo1MappingParameter1Object, _rpdo1MappingParameter2Object, _rpdo1MappingParameter3Object, _rpdo1MappingParameter4Object, _rpdo1MappingParameter5Object, _rpdo1MappingParameter6Object, _rpdo1MappingParameter7Object, _rpdo1MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _rpdo2MappingParameter1Object, _rpdo2MappingParameter2Object, _rpdo2MappingParameter3Object, _rpdo2MappingParameter4Object, _rpdo2MappingParameter5Object, _rpdo2MappingParameter6Object, _rpdo2MappingParameter7Object, _rpdo2MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _rpdo3MappingParameter1Object, _rpdo3MappingParameter2Object, _rpdo3MappingParameter3Object, _rpdo3MappingParameter4Object, _rpdo3MappingParameter5Object, _rpdo3MappingParameter6Object, _rpdo3MappingParameter7Object, _rpdo3MappingParameter8Object });
      MCObjectsMappedParameters.Add(new List<MCObject>() { _rpdo4MappingParameter1Object, _rpdo4MappingParameter2Object, _rpdo4MappingParameter3Object, _rpdo4MappingParameter4Object, _rpdo4MappingParameter5Object, _rpdo4MappingParameter6Object, _rpdo4MappingParameter7Object, _rpdo4MappingParameter8Object });

      var mcObjectsMappedParameters = new List<Tuple<int, MCObject, List<MCObject>>>();
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>>(0, _tpdo1NumberOfMappedParametersObject, MCObjectsMappedParameters[0]));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>>(1, _tpdo2NumberOfMappedParametersObject, MCObjectsMappedParameters[1]));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>>(2, _tpdo3NumberOfMappedParametersObject, MCObjectsMappedParameters[2]));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>>(3, _tpdo4NumberOfMappedParametersObject, MCObjectsMappedParameters[3]));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>>(4, _rpdo1NumberOfMappedParametersObject, MCObjectsMappedParameters[4]));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>>(5, _rpdo2NumberOfMappedParametersObject, MCObjectsMappedParameters[5]));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>>(6, _rpdo3NumberOfMappedParametersObject, MCObjectsMappedParameters[6]));
      mcObjectsMappedParameters.Add(new Tuple<int, MCObject, List<MCObject>>(7, _rpdo4NumberOfMappedParametersObject, MCObjectsMappedParameters[7]));

      foreach( Tuple<int, MCObject, List<MCObject>> tuple in mcObjectsMappedParameters )
      {
        SettingsPDO pdo = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[tuple.Item1];
        MCObject mcObject = tuple.Item2;
        List<MCObject> mcObjectsMappedParameter = tuple.Item3;

        // mcObject and the entry objects are used without a null check here, so all of them must
        // have been found. More than eight mapped objects would index past the entry list and
        // throw.
        byte i = 0;
        // Example: with two mapped objects, entry objects 1 and 2 are set, the count is set to 2,
        // and entry objects 3–8 get their SyncValue back.
        foreach( MCObject objMapped in pdo.MappedObjects )
        {
          /* 1. Write the new mapping parameters */
          UInt16 index = DataConverter.getNumericValueU16(objMapped.Index);
          byte subindex = DataConverter.getNumericValueU8(objMapped.SubIndex);
          // The same byte-to-bit conversion as the write path, so a 4-byte object gives a length
          // of 32.
          uint numberBitMapping = (byte)(DataConverter.getNumericValueU8( objMapped.DataByteSize ) * 8);
          uint resultMappingParameter = (UInt32)(numberBitMapping | (subindex << 8) | ((UInt32)index << 16));
          // Same entry layout as the write path: index << 16 | subindex << 8 | bit length.
          _motionController.setObjectValue( mcObjectsMappedParameter[i], resultMappingParameter.ToString() );

          i++;
        }
        
        /* 2. Write the new number of mapped parameters */
        _motionController.setObjectValue( mcObject, i.ToString() );

        /* 3. Restore the unused mapping parameters */
        for (; i < mcObjectsMappedParameter.Count; i++)
        {
          // Slots past the count get their last drive value back, so a shorter mapping leaves no
          // application values in unused entries.
          _motionController.setObjectValue( mcObjectsMappedParameter[i], mcObjectsMappedParameter[i].SyncValue );
        }
      }
    }

    /// <summary>
    /// Rebuilds both models from the dictionary, including the application side, unlike the refresh
    /// at the end of a write.
    /// </summary>
    protected override void UpdateModelsFromDictionary()
    {
      // Passing false decodes Value into ConfigHelper as well as SyncValue into ConfigHelperSync.
      // No network reads happen here, so both models show what the cached objects hold right now.
      UpdateModelFromMCObjects(_motionController, false,
                               _tpdo1CobIdObject, _tpdo2CobIdObject, _tpdo3CobIdObject, _tpdo4CobIdObject,
                               _rpdo1CobIdObject, _rpdo2CobIdObject, _rpdo3CobIdObject, _rpdo4CobIdObject,
                               _tpdo1TransmissionTypeObject, _tpdo2TransmissionTypeObject, _tpdo3TransmissionTypeObject, _tpdo4TransmissionTypeObject,
                               _rpdo1TransmissionTypeObject, _rpdo2TransmissionTypeObject, _rpdo3TransmissionTypeObject, _rpdo4TransmissionTypeObject,
                               _tpdo1InhibitTimeObject, _tpdo2InhibitTimeObject, _tpdo3InhibitTimeObject, _tpdo4InhibitTimeObject,
                               _tpdo1EventTimeObject, _tpdo2EventTimeObject, _tpdo3EventTimeObject, _tpdo4EventTimeObject,
                               _tpdo1NumberOfMappedParametersObject, _tpdo2NumberOfMappedParametersObject, _tpdo3NumberOfMappedParametersObject, _tpdo4NumberOfMappedParametersObject,
                               _rpdo1NumberOfMappedParametersObject, _rpdo2NumberOfMappedParametersObject, _rpdo3NumberOfMappedParametersObject, _rpdo4NumberOfMappedParametersObject,
                               _tpdo1MappingParameter1Object, _tpdo1MappingParameter2Object, _tpdo1MappingParameter3Object, _tpdo1MappingParameter4Object, _tpdo1MappingParameter5Object, _tpdo1MappingParameter6Object, _tpdo1MappingParameter7Object, _tpdo1MappingParameter8Object,
                               _tpdo2MappingParameter1Object, _tpdo2MappingParameter2Object, _tpdo2MappingParameter3Object, _tpdo2MappingParameter4Object, _tpdo2MappingParameter5Object, _tpdo2MappingParameter6Object, _tpdo2MappingParameter7Object, _tpdo2MappingParameter8Object,
                               _tpdo3MappingParameter1Object, _tpdo3MappingParameter2Object, _tpdo3MappingParameter3Object, _tpdo3MappingParameter4Object, _tpdo3MappingParameter5Object, _tpdo3MappingParameter6Object, _tpdo3MappingParameter7Object, _tpdo3MappingParameter8Object,
                               _tpdo4MappingParameter1Object, _tpdo4MappingParameter2Object, _tpdo4MappingParameter3Object, _tpdo4MappingParameter4Object, _tpdo4MappingParameter5Object, _tpdo4MappingParameter6Object, _tpdo4MappingParameter7Object, _tpdo4MappingParameter8Object,
                               _rpdo1MappingParameter1Object, _rpdo1MappingParameter2Object, _rpdo1MappingParameter3Object, _rpdo1MappingParameter4Object, _rpdo1MappingParameter5Object, _rpdo1MappingParameter6Object, _rpdo1MappingParameter7Object, _rpdo1MappingParameter8Object,
                               _rpdo2MappingParameter1Object, _rpdo2MappingParameter2Object, _rpdo2MappingParameter3Object, _rpdo2MappingParameter4Object, _rpdo2MappingParameter5Object, _rpdo2MappingParameter6Object, _rpdo2MappingParameter7Object, _rpdo2MappingParameter8Object,
                               _rpdo3MappingParameter1Object, _rpdo3MappingParameter2Object, _rpdo3MappingParameter3Object, _rpdo3MappingParameter4Object, _rpdo3MappingParameter5Object, _rpdo3MappingParameter6Object, _rpdo3MappingParameter7Object, _rpdo3MappingParameter8Object,
                               _rpdo4MappingParameter1Object, _rpdo4MappingParameter2Object, _rpdo4MappingParameter3Object, _rpdo4MappingParameter4Object, _rpdo4MappingParameter5Object, _rpdo4MappingParameter6Object, _rpdo4MappingParameter7Object, _rpdo4MappingParameter8Object );
    }

    /// <summary>
    /// Builds the review rows for each PDO: Active, COB-ID, transmission type, then inhibit and
    /// event time for TPDOs only, then mapped objects. Each row carries the drive value first, the
    /// application value second, a unit, and whether the two match. Row names are the same
    /// constants WriteParametersToDrive searches for, so each must stay unique.
    /// </summary>
    protected override ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo()
    {
      // Rows are added section by section in slot order, and the sections are folded afterwards.
      // The order of this collection is the order the review shows.
      var saving_values = new ObservableCollection< ReviewParameterInfo >();

      // Application values
      SettingsPDO oPDO1 = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[0];
      SettingsPDO oPDO2 = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[1];
      SettingsPDO oPDO3 = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[2];
      SettingsPDO oPDO4 = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[3];
      SettingsPDO oPDO5 = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[4];
      SettingsPDO oPDO6 = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[5];
      SettingsPDO oPDO7 = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[6];
      SettingsPDO oPDO8 = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[7];

      // Values synchronized with the drive
      SettingsPDO nPDO1 = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[0];
      SettingsPDO nPDO2 = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[1];
      SettingsPDO nPDO3 = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[2];
      SettingsPDO nPDO4 = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[3];
      SettingsPDO nPDO5 = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[4];
      SettingsPDO nPDO6 = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[5];
      SettingsPDO nPDO7 = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[6];
      SettingsPDO nPDO8 = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[7];

      /* Section TPDO 1 */
      saving_values.Add(new ReviewParameterInfo(TPDO_1_ACTIVE_REVIEW_VALUE_TEXT, GetYesNoValueFromBool(nPDO1.IsActive), GetYesNoValueFromBool(oPDO1.IsActive), UNITLESS_TEXT, nPDO1.IsActive == oPDO1.IsActive));
      // COB-IDs are shown in hex without a prefix, so 0x181 appears as "181".
      saving_values.Add(new ReviewParameterInfo(TPDO_1_COB_ID_REVIEW_VALUE_TEXT, nPDO1.COB_ID.ToString("X"), oPDO1.COB_ID.ToString("X"), UNITLESS_TEXT, nPDO1.COB_ID == oPDO1.COB_ID));
      // Transmission type rows compare enum values, so a NumberOfSYNCToSendPDO difference never
      // shows here even though IsNotPDOSynched counts it.
      saving_values.Add(new ReviewParameterInfo(TPDO_1_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT, nPDO1.TransmissionType.GetLocalizedDescription(), oPDO1.TransmissionType.GetLocalizedDescription(), UNITLESS_TEXT, nPDO1.TransmissionType == oPDO1.TransmissionType));
      // Inhibit time compares millisecond values, so drive values of 50 and 55 both show as 5 and
      // count as matching.
      saving_values.Add(new ReviewParameterInfo(TPDO_1_INHIBIT_TIME_REVIEW_VALUE_TEXT, nPDO1.InhibitTime.ToString(), oPDO1.InhibitTime.ToString(), MILLISECONDS_UNIT_TEXT, nPDO1.InhibitTime == oPDO1.InhibitTime));
      saving_values.Add(new ReviewParameterInfo(TPDO_1_EVENT_TIME_REVIEW_VALUE_TEXT, nPDO1.EventTime.ToString(), oPDO1.EventTime.ToString(), MILLISECONDS_UNIT_TEXT, nPDO1.EventTime == oPDO1.EventTime));
      // Active must be the first row of each section and Mapped objects the last, because
      // RegroupSavingValuesIfPossible collapses everything between them.
      AddMappingParameterToSavingValues(saving_values, 0);

      /* Section TPDO 2 */
      saving_values.Add(new ReviewParameterInfo(TPDO_2_ACTIVE_REVIEW_VALUE_TEXT, GetYesNoValueFromBool(nPDO2.IsActive), GetYesNoValueFromBool(oPDO2.IsActive), UNITLESS_TEXT, nPDO2.IsActive == oPDO2.IsActive));
      // The TPDO 2–4 sections repeat the TPDO 1 layout for slots 1–3.
      saving_values.Add(new ReviewParameterInfo(TPDO_2_COB_ID_REVIEW_VALUE_TEXT, nPDO2.COB_ID.ToString("X"), oPDO2.COB_ID.ToString("X"), UNITLESS_TEXT, nPDO2.COB_ID == oPDO2.COB_ID));
      saving_values.Add(new ReviewParameterInfo(TPDO_2_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT, nPDO2.TransmissionType.GetLocalizedDescription(), oPDO2.TransmissionType.GetLocalizedDescription(), UNITLESS_TEXT, nPDO2.TransmissionType == oPDO2.TransmissionType));
      saving_values.Add(new ReviewParameterInfo(TPDO_2_INHIBIT_TIME_REVIEW_VALUE_TEXT, nPDO2.InhibitTime.ToString(), oPDO2.InhibitTime.ToString(), MILLISECONDS_UNIT_TEXT, nPDO2.InhibitTime == oPDO2.InhibitTime));
      saving_values.Add(new ReviewParameterInfo(TPDO_2_EVENT_TIME_REVIEW_VALUE_TEXT, nPDO2.EventTime.ToString(), oPDO2.EventTime.ToString(), MILLISECONDS_UNIT_TEXT, nPDO2.EventTime == oPDO2.EventTime));
      AddMappingParameterToSavingValues(saving_values, 1);

      /* Section TPDO 3 */
      saving_values.Add(new ReviewParameterInfo(TPDO_3_ACTIVE_REVIEW_VALUE_TEXT, GetYesNoValueFromBool(nPDO3.IsActive), GetYesNoValueFromBool(oPDO3.IsActive), UNITLESS_TEXT, nPDO3.IsActive == oPDO3.IsActive));
      saving_values.Add(new ReviewParameterInfo(TPDO_3_COB_ID_REVIEW_VALUE_TEXT, nPDO3.COB_ID.ToString("X"), oPDO3.COB_ID.ToString("X"), UNITLESS_TEXT, nPDO3.COB_ID == oPDO3.COB_ID));
      saving_values.Add(new ReviewParameterInfo(TPDO_3_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT, nPDO3.TransmissionType.GetLocalizedDescription(), oPDO3.TransmissionType.GetLocalizedDescription(), UNITLESS_TEXT, nPDO3.TransmissionType == oPDO3.TransmissionType));
      saving_values.Add(new ReviewParameterInfo(TPDO_3_INHIBIT_TIME_REVIEW_VALUE_TEXT, nPDO3.InhibitTime.ToString(), oPDO3.InhibitTime.ToString(), MILLISECONDS_UNIT_TEXT, nPDO3.InhibitTime == oPDO3.InhibitTime));
      saving_values.Add(new ReviewParameterInfo(TPDO_3_EVENT_TIME_REVIEW_VALUE_TEXT, nPDO3.EventTime.ToString(), oPDO3.EventTime.ToString(), MILLISECONDS_UNIT_TEXT, nPDO3.EventTime == oPDO3.EventTime));
      AddMappingParameterToSavingValues(saving_values, 2);

      /* Section TPDO 4 */
      saving_values.Add(new ReviewParameterInfo(TPDO_4_ACTIVE_REVIEW_VALUE_TEXT, GetYesNoValueFromBool(nPDO4.IsActive), GetYesNoValueFromBool(oPDO4.IsActive), UNITLESS_TEXT, nPDO4.IsActive == oPDO4.IsActive));
      saving_values.Add(new ReviewParameterInfo(TPDO_4_COB_ID_REVIEW_VALUE_TEXT, nPDO4.COB_ID.ToString("X"), oPDO4.COB_ID.ToString("X"), UNITLESS_TEXT, nPDO4.COB_ID == oPDO4.COB_ID));
      saving_values.Add(new ReviewParameterInfo(TPDO_4_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT, nPDO4.TransmissionType.GetLocalizedDescription(), oPDO4.TransmissionType.GetLocalizedDescription(), UNITLESS_TEXT, nPDO4.TransmissionType == oPDO4.TransmissionType));
      saving_values.Add(new ReviewParameterInfo(TPDO_4_INHIBIT_TIME_REVIEW_VALUE_TEXT, nPDO4.InhibitTime.ToString(), oPDO4.InhibitTime.ToString(), MILLISECONDS_UNIT_TEXT, nPDO4.InhibitTime == oPDO4.InhibitTime));
      saving_values.Add(new ReviewParameterInfo(TPDO_4_EVENT_TIME_REVIEW_VALUE_TEXT, nPDO4.EventTime.ToString(), oPDO4.EventTime.ToString(), MILLISECONDS_UNIT_TEXT, nPDO4.EventTime == oPDO4.EventTime));
      AddMappingParameterToSavingValues(saving_values, 3);

      /* Section RPDO 1 */
      saving_values.Add(new ReviewParameterInfo(RPDO_1_ACTIVE_REVIEW_VALUE_TEXT, GetYesNoValueFromBool(nPDO5.IsActive), GetYesNoValueFromBool(oPDO5.IsActive), UNITLESS_TEXT, nPDO5.IsActive == oPDO5.IsActive));
      // Each RPDO section has four rows, Active, COB-ID, transmission type and mapped objects,
      // with no time rows.
      saving_values.Add(new ReviewParameterInfo(RPDO_1_COB_ID_REVIEW_VALUE_TEXT, nPDO5.COB_ID.ToString("X"), oPDO5.COB_ID.ToString("X"), UNITLESS_TEXT, nPDO5.COB_ID == oPDO5.COB_ID));
      saving_values.Add(new ReviewParameterInfo(RPDO_1_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT, nPDO5.TransmissionType.GetLocalizedDescription(), oPDO5.TransmissionType.GetLocalizedDescription(), UNITLESS_TEXT, nPDO5.TransmissionType == oPDO5.TransmissionType));
      AddMappingParameterToSavingValues(saving_values, 4);

      /* Section RPDO 2 */
      saving_values.Add(new ReviewParameterInfo(RPDO_2_ACTIVE_REVIEW_VALUE_TEXT, GetYesNoValueFromBool(nPDO6.IsActive), GetYesNoValueFromBool(oPDO6.IsActive), UNITLESS_TEXT, nPDO6.IsActive == oPDO6.IsActive));
      saving_values.Add(new ReviewParameterInfo(RPDO_2_COB_ID_REVIEW_VALUE_TEXT, nPDO6.COB_ID.ToString("X"), oPDO6.COB_ID.ToString("X"), UNITLESS_TEXT, nPDO6.COB_ID == oPDO6.COB_ID));
      saving_values.Add(new ReviewParameterInfo(RPDO_2_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT, nPDO6.TransmissionType.GetLocalizedDescription(), oPDO6.TransmissionType.GetLocalizedDescription(), UNITLESS_TEXT, nPDO6.TransmissionType == oPDO6.TransmissionType));
      AddMappingParameterToSavingValues(saving_values, 5);

      /* Section RPDO 3 */
      saving_values.Add(new ReviewParameterInfo(RPDO_3_ACTIVE_REVIEW_VALUE_TEXT, GetYesNoValueFromBool(nPDO7.IsActive), GetYesNoValueFromBool(oPDO7.IsActive), UNITLESS_TEXT, nPDO7.IsActive == oPDO7.IsActive));
      saving_values.Add(new ReviewParameterInfo(RPDO_3_COB_ID_REVIEW_VALUE_TEXT, nPDO7.COB_ID.ToString("X"), oPDO7.COB_ID.ToString("X"), UNITLESS_TEXT, nPDO7.COB_ID == oPDO7.COB_ID));
      saving_values.Add(new ReviewParameterInfo(RPDO_3_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT, nPDO7.TransmissionType.GetLocalizedDescription(), oPDO7.TransmissionType.GetLocalizedDescription(), UNITLESS_TEXT, nPDO7.TransmissionType == oPDO7.TransmissionType));
      AddMappingParameterToSavingValues(saving_values, 6);

      /* Section RPDO 4 */
      saving_values.Add(new ReviewParameterInfo(RPDO_4_ACTIVE_REVIEW_VALUE_TEXT, GetYesNoValueFromBool(nPDO8.IsActive), GetYesNoValueFromBool(oPDO8.IsActive), UNITLESS_TEXT, nPDO8.IsActive == oPDO8.IsActive));
      saving_values.Add(new ReviewParameterInfo(RPDO_4_COB_ID_REVIEW_VALUE_TEXT, nPDO8.COB_ID.ToString("X"), oPDO8.COB_ID.ToString("X"), UNITLESS_TEXT, nPDO8.COB_ID == oPDO8.COB_ID));
      saving_values.Add(new ReviewParameterInfo(RPDO_4_TRANSMISSION_TYPE_REVIEW_VALUE_TEXT, nPDO8.TransmissionType.GetLocalizedDescription(), oPDO8.TransmissionType.GetLocalizedDescription(), UNITLESS_TEXT, nPDO8.TransmissionType == oPDO8.TransmissionType));
      AddMappingParameterToSavingValues(saving_values, 7);

      /* Regroup isActive and mapping object TPDO*/
      RegroupSavingValuesIfPossible(saving_values, TPDO_1_ACTIVE_REVIEW_VALUE_TEXT, TPDO_1_MAPPING_OBJECT_REVIEW_VALUE_TEXT, TPDO_1_NAME_TEXT);
      RegroupSavingValuesIfPossible(saving_values, TPDO_2_ACTIVE_REVIEW_VALUE_TEXT, TPDO_2_MAPPING_OBJECT_REVIEW_VALUE_TEXT, TPDO_2_NAME_TEXT);
      RegroupSavingValuesIfPossible(saving_values, TPDO_3_ACTIVE_REVIEW_VALUE_TEXT, TPDO_3_MAPPING_OBJECT_REVIEW_VALUE_TEXT, TPDO_3_NAME_TEXT);
      RegroupSavingValuesIfPossible(saving_values, TPDO_4_ACTIVE_REVIEW_VALUE_TEXT, TPDO_4_MAPPING_OBJECT_REVIEW_VALUE_TEXT, TPDO_4_NAME_TEXT);
      RegroupSavingValuesIfPossible(saving_values, RPDO_1_ACTIVE_REVIEW_VALUE_TEXT, RPDO_1_MAPPING_OBJECT_REVIEW_VALUE_TEXT, RPDO_1_NAME_TEXT);
      RegroupSavingValuesIfPossible(saving_values, RPDO_2_ACTIVE_REVIEW_VALUE_TEXT, RPDO_2_MAPPING_OBJECT_REVIEW_VALUE_TEXT, RPDO_2_NAME_TEXT);
      RegroupSavingValuesIfPossible(saving_values, RPDO_3_ACTIVE_REVIEW_VALUE_TEXT, RPDO_3_MAPPING_OBJECT_REVIEW_VALUE_TEXT, RPDO_3_NAME_TEXT);
      RegroupSavingValuesIfPossible(saving_values, RPDO_4_ACTIVE_REVIEW_VALUE_TEXT, RPDO_4_MAPPING_OBJECT_REVIEW_VALUE_TEXT, RPDO_4_NAME_TEXT);

      return saving_values;
    }

    /// <summary>
    /// Maps a flag to the Yes and No texts shown in the Active rows.
    /// </summary>
    private static string GetYesNoValueFromBool(bool value)
    {
      if (value == false)
      {
        return NO_TEXT;
      }
      else
      {
        return YES_TEXT;
      }
    }

    /// <summary>
    /// Adds one row listing mapped-object names for the drive side and the application side.
    /// Entries are separated by a blank line and padded so that the k-th entry starts on the same
    /// line on both sides. With no objects on either side, both texts stay "No objects mapped" and
    /// the row counts as matching.
    /// </summary>
    private void AddMappingParameterToSavingValues(ObservableCollection<ReviewParameterInfo> saving_values, int pdoIndex)
    {
      // oPDO is the application side and nPDO the drive side. The drive text goes into the first
      // value column of the row.
      SettingsPDO oPDO = _motionController.ConfigHelper.PDOsSettings.SettingPDOCollection[pdoIndex];
      SettingsPDO nPDO = _motionController.ConfigHelperSync.PDOsSettings.SettingPDOCollection[pdoIndex];
      
      //if old or new is zero
      string newPDOMappingObject = PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT;
      string oldPDOMappingObject = PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT;
      // removedLine becomes true at the first position where the names differ or only one side has
      // an entry, and the row's sync flag is its negation.
      bool removedLine = false;

      // Walks to the end of the longer list, and the side without an entry at position i shows
      // "Empty object". Example: an application with 2 entries and a drive with 3 give three
      // entries, the third reading "Empty object" on the application side.
      for (int i = 0; i < Math.Max(oPDO.MappedObjects.Count, nPDO.MappedObjects.Count); i++)
      {
        //PDO in both sides
        if (oPDO.MappedObjects.Count > i && nPDO.MappedObjects.Count > i)
        {
          // The placeholder also marks the first entry: the first name replaces it, and later
          // names are joined after a blank line.
          if (newPDOMappingObject == PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT)
          {
            newPDOMappingObject = "";
          }
          else
          {
            newPDOMappingObject += Environment.NewLine + Environment.NewLine;
          }
          newPDOMappingObject += nPDO.MappedObjects[i].Name;

          if (oldPDOMappingObject == PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT)
          {
            oldPDOMappingObject = "";
          }
          else
          {
            oldPDOMappingObject += Environment.NewLine + Environment.NewLine;
          }
          oldPDOMappingObject += oPDO.MappedObjects[i].Name;

          // align the lines when only one of the names spans two lines
          if (nPDO.MappedObjects[i].Name.Contains(Environment.NewLine) == true
            && oPDO.MappedObjects[i].Name.Contains(Environment.NewLine) == false)
          {
            // Example: a drive name of "[Parent]", a line break and "Child" against an application
            // name of "Child" adds a line break to the application text, so both next entries
            // start on the same line.
            oldPDOMappingObject += Environment.NewLine;
          }
          else if (nPDO.MappedObjects[i].Name.Contains(Environment.NewLine) == false
            && oPDO.MappedObjects[i].Name.Contains(Environment.NewLine) == true)
          {
            // The mirror case adds the line break to the drive text instead.
            newPDOMappingObject += Environment.NewLine;
          }

          // This row compares names, while IsNotMappedParametersSynched compares Index and
          // SubIndex.
          removedLine = removedLine || (nPDO.MappedObjects[i].Name != oPDO.MappedObjects[i].Name);
        }
        //PDO changed to less than original
        else if (oPDO.MappedObjects.Count <= i && nPDO.MappedObjects.Count > i)
        {
          // Only the drive has an entry at this position, so the application column shows the
          // Empty object text.
          if (newPDOMappingObject == PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT)
          {
            newPDOMappingObject = "";
          }
          else
          {
            newPDOMappingObject += Environment.NewLine + Environment.NewLine;
          }
          newPDOMappingObject += nPDO.MappedObjects[i].Name;

          if (oldPDOMappingObject == PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT)
          {
            oldPDOMappingObject = "";
          }
          else
          {
            oldPDOMappingObject += Environment.NewLine + Environment.NewLine;
          }
          oldPDOMappingObject += PDO_EMPTY_MAPPING_OBJECT_REVIEW_VALUE_TEXT;

          // align the lines when the name spans two lines
          if (nPDO.MappedObjects[i].Name.Contains(Environment.NewLine) == true)
          {
            // The padding keeps the next entry aligned when the drive name carries the parent
            // prefix.
            oldPDOMappingObject += Environment.NewLine;
          }
          removedLine = true;
        }
        //PDO changed to greater than original
        else if (oPDO.MappedObjects.Count > i && nPDO.MappedObjects.Count <= i)
        {
          // Only the application has an entry at this position, so the drive column shows the
          // Empty object text.
          if (newPDOMappingObject == PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT)
          {
            newPDOMappingObject = "";
          }
          else
          {
            newPDOMappingObject += Environment.NewLine + Environment.NewLine;
          }
          newPDOMappingObject += PDO_EMPTY_MAPPING_OBJECT_REVIEW_VALUE_TEXT;

          if (oldPDOMappingObject == PDO_NO_MAPPING_OBJECTS_REVIEW_VALUE_TEXT)
          {
            oldPDOMappingObject = "";
          }
          else
          {
            oldPDOMappingObject += Environment.NewLine + Environment.NewLine;
          }
          oldPDOMappingObject += oPDO.MappedObjects[i].Name;

          // align the lines when the name spans two lines
          if (oPDO.MappedObjects[i].Name.Contains(Environment.NewLine) == true)
          {
            newPDOMappingObject += Environment.NewLine;
          }
          removedLine = true; 
        }
      }
      // IsSync is true only when both lists have the same length and equal names at every
      // position.
      saving_values.Add(new ReviewParameterInfo(GetMappingObjectReviewValueTextFromPDO(pdoIndex), newPDOMappingObject, oldPDOMappingObject, UNITLESS_TEXT, !removedLine ));
    }

    /// <summary>
    /// Slots 0–3 map to TPDO 1–4 and 4–7 to RPDO 1–4; any other index yields an empty name.
    /// </summary>
    private string GetMappingObjectReviewValueTextFromPDO(int pdoIndex)
    {
      // A slot outside 0–7 keeps the empty default as its row name, and such a row matches none of
      // the write path's lookups.
      string emptyResult = "";
      if (pdoIndex == 0)
      {
        emptyResult = TPDO_1_MAPPING_OBJECT_REVIEW_VALUE_TEXT;
      }
      else if (pdoIndex == 1)
      {
        emptyResult = TPDO_2_MAPPING_OBJECT_REVIEW_VALUE_TEXT;
      }
      else if (pdoIndex == 2)
      {
        emptyResult = TPDO_3_MAPPING_OBJECT_REVIEW_VALUE_TEXT;
      }
      else if (pdoIndex == 3)
      {
        emptyResult = TPDO_4_MAPPING_OBJECT_REVIEW_VALUE_TEXT;
      }
      else if (pdoIndex == 4)
      {
        emptyResult = RPDO_1_MAPPING_OBJECT_REVIEW_VALUE_TEXT;
      }
      else if (pdoIndex == 5)
      {
        emptyResult = RPDO_2_MAPPING_OBJECT_REVIEW_VALUE_TEXT;
      }
      else if (pdoIndex == 6)
      {
        emptyResult = RPDO_3_MAPPING_OBJECT_REVIEW_VALUE_TEXT;
      }
      else if (pdoIndex == 7)
      {
        emptyResult = RPDO_4_MAPPING_OBJECT_REVIEW_VALUE_TEXT;
      }
      return emptyResult;
    }

    /// <summary>
    /// Collects the rows from the one named initialName through the one named finalName, inclusive.
    /// If every collected row is in sync, they are removed and one summary row named pdoName is
    /// inserted where initialName stood. If finalName never appears, nothing changes.
    /// </summary>
    private void RegroupSavingValuesIfPossible(ObservableCollection<ReviewParameterInfo> saving_values, string initialName, string finalName, string pdoName)
    {
      // candidates collects the rows of the section being scanned, from initialName onward.
      var candidates = new List<ReviewParameterInfo>();
      bool isCandidate = false;
      // insertPosition remembers where the section began, so the summary row takes the place of
      // the section's first row.
      int insertPosition = 0;
      for (int i = 0; i < saving_values.Count; i++)
      {
        if (saving_values[i].Name == initialName)
        {
          isCandidate = true;
          insertPosition = i;
        }

        // The initialName row itself is collected, because the check above runs first.
        if (isCandidate)
        {
          candidates.Add(saving_values[i]);
        }

        // The finalName row is collected before this check, so it belongs to the section it
        // closes.
        if (saving_values[i].Name == finalName)
        {
          bool isAllSynch = true;
          foreach (ReviewParameterInfo value in candidates)
          {
            // A single out-of-sync row, such as a changed COB-ID, keeps the whole section
            // expanded.
            isAllSynch = isAllSynch && value.IsSync;
          }
          if (isAllSynch)
          {
            // remove items and add the new one in the adecuate position.
            foreach (ReviewParameterInfo value in candidates)
            {
              // Example: a TPDO section of six matching rows is removed and one summary row is
              // inserted, so the list shrinks by five.
              saving_values.Remove(value);
            }
            // The summary row is marked in sync, so it stays out of any write.
            saving_values.Insert(insertPosition, new ReviewParameterInfo(pdoName, NO_CHANGES_DETECTED_TEXT, NO_CHANGES_DETECTED_TEXT, UNITLESS_TEXT, true));
          }
          // Scanning goes on after the section. The removal has shifted later rows, but they are
          // only compared by name.
          isCandidate = false;
        }
      }
    }

    /// <summary>
    /// This category adds no summary text.
    /// </summary>
    protected override string GetResumeCategoryInfo()
    {
      // Returns an empty string; no summary line is built from the PDO models.
      return string.Empty;
    }

    /// <summary>
    /// This category lists no motion parameters.
    /// </summary>
    protected override ObservableCollection<ReviewParameterInfo> GetMotionParameters()
    {
      // A new empty collection is returned on each call.
      return new ObservableCollection<ReviewParameterInfo>();
    }
    #endregion protected methods

  }
}
