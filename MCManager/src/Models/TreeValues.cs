/*
 * Gathers the display labels of a configuration tree and the file names of its icons as string
 * constants, with no methods or state. Labels come first, then image names, nearly all paired with
 * a selected variant. Being const, the values are copied into calling assemblies at compile time,
 * so a changed value only takes effect where callers are rebuilt.
 */
namespace MCManager.Models
{
    public class TreeValues
    {
        /// <summary>
        /// Names ending in Node hold label text, while names starting with sCTree hold image file
        /// names.
        /// </summary>
        public const string sCRootNode = "root";
        public const string sCOnlineDrivesNode = "Drives";
        public const string sCOfflineDrivesNode = "Offline Drives";

        public const string sCActuatorNode = "Actuator";
        public const string sCBrakeNode = "Brake";
        public const string sCShuntNode = "Shunt";
        public const string sCCommutationNode = "Commutation";
        public const string sCThresholdsNode = "Thresholds";
        public const string sCIONode = "Inputs Outputs";
        public const string sCTorqueControlNode = "Torque Control";
        public const string sCPositionControlNode = "Position Control";
        public const string sCVelocityControlNode = "Velocity Control";
        public const string sCMotionNode = "Motion";
        public const string sCMotorNode = "Motor";
        public const string sCProfilerNode = "Profiler";
        /// <summary>
        /// sCHomingNode and sCMotionHomingNode hold the same text, Homing, so comparing label
        /// strings alone cannot tell them apart.
        /// </summary>
        public const string sCHomingNode = "Homing";
        public const string sCSourcesNode = "Command Source";
        public const string sCPDONode = "PDO";
        public const string sCEnableDisableNode = "Enable-Disable";
        public const string sCMotionLimitsNode = "Limits";
        public const string sCMotionHomingNode = "Homing";
        public const string sCCommunicationsNode = "Communications";
        public const string sCSystemProtectionsNode = "Protections";
        public const string sCAnalogHallsNode = "Analog Halls";
        public const string sCAnalogSignalNode = "Analog Signal";
        public const string sCDEncoderNode = "Digital Encoder";
        public const string sCAEncoderNode = "SSI Absolute Encoder";
        public const string sCSinCosEncoderNode = "SinCos Encoder";
        /// <summary>
        /// sCSensorless is the one label here without the Node suffix.
        /// </summary>
        public const string sCSensorless = "Sensorless";
        public const string sCDigitalHallsNode = "Digital Halls";
        public const string sCTachometerNode = "Analog Tachometer";
        public const string sCMacrosNode = "Program Memory";
        /// <summary>
        /// sCFrictionCompensationNode has no sCTree image constant with a matching stem, nor do the
        /// root, drive-list or three control labels.
        /// </summary>
        public const string sCFrictionCompensationNode = "Friction Compensation";

        /// <summary>
        /// Each selected name is formed by inserting _selected before the _16.png ending, for
        /// example actuator_16.png and actuator_selected_16.png; keep both halves consistent when
        /// adding an icon.
        /// </summary>
        public const string sCTreeActuatorImage = "actuator_16.png";
        public const string sCTreeActuatorSelectedImage = "actuator_selected_16.png";
        public const string sCTreeEnableDisableImage = "enable_disable_16.png";
        public const string sCTreeEnableDisableSelectedImage = "enable_disable_selected_16.png";
        public const string sCTreeMotionLimitsImage = "motion_limits_16.png";
        public const string sCTreeMotionLimitsSelectedImage = "motion_limits_selected_16.png";
        public const string sCTreeSystemProtectionsImage = "system_protections_16.png";
        public const string sCTreeSystemProtectionsSelectedImage = "system_protections_selected_16.png";
        public const string sCTreeBrakeImage = "brake_16.png";
        public const string sCTreeBrakeSelectedImage = "brake_selected_16.png";
        public const string sCTreeShuntImage = "shunt_16.png";
        public const string sCTreeShuntSelectedImage = "shunt_selected_16.png";
        public const string sCTreeCommunicationsImage = "communications_16.png";
        public const string sCTreeCommunicationsSelectedImage = "communications_selected_16.png";
        public const string sCTreeCommutationImage = "commutation_16.png";
        public const string sCTreeCommutationSelectedImage = "commutation_selected_16.png";
        public const string sCTreeThresholdsImage = "thresholds_16.png";
        public const string sCTreeThresholdsSelectedImage = "thresholds_selected_16.png";
        public const string sCTreeIOImage = "io_16.png";
        public const string sCTreeIOSelectedImage = "io_selected_16.png";
        public const string sCTreeLoopImage = "loops_16.png";
        public const string sCTreeLoopSelectedImage = "loops_selected_16.png";
        public const string sCTreeMotionImage = "motion_16.png";
        public const string sCTreeMotionSelectedImage = "motion_selected_16.png";
        public const string sCTreeMotorImage = "motor_16.png";
        public const string sCTreeMotorSelectedImage = "motor_selected_16.png";
        public const string sCTreeProfilerImage = "profiler_16.png";
        public const string sCTreeProfilerSelectedImage = "profiler_selected_16.png";
        public const string sCTreeHomingImage = "homing_16.png";
        public const string sCTreeHomingSelectedImage = "homing_selected_16.png";
        public const string sCTreeSourcesImage = "sources_16.png";
        public const string sCTreeSourcesSelectedImage = "sources_selected_16.png";
        /// <summary>
        /// The Units and Loop image constants have no label constant with the same stem.
        /// </summary>
        public const string sCTreeUnitsImage = "units_16.png";
        public const string sCTreeUnitsSelectedImage = "units_selected_16.png";
        public const string sCTreePDOImage = "pdo_16.png";
        public const string sCTreePDOSelectedImage = "pdo_selected_16.png";

        /// <summary>
        /// Analog Halls and Analog Signal both name analog_sensor_16.png, so replacing that file
        /// affects every constant that names it.
        /// </summary>
        public const string sCTreeAnalogHallsImage = "analog_sensor_16.png";
        public const string sCTreeAnalogHallsSelectedImage = "analog_sensor_selected_16.png";
        public const string sCTreeAnalogSignalImage = "analog_sensor_16.png";
        public const string sCTreeAnalogSignalSelectedImage = "analog_sensor_selected_16.png";
        /// <summary>
        /// The digital encoder, SSI absolute encoder and digital halls constants all name
        /// encoder_digital_16.png and its selected variant.
        /// </summary>
        public const string sCTreeDEncoderImage = "encoder_digital_16.png";
        public const string sCTreeDEncoderSelectedImage = "encoder_digital_selected_16.png";
        public const string sCTreeAEncoderImage = "encoder_digital_16.png";
        public const string sCTreeAEncoderSelectedImage = "encoder_digital_selected_16.png";
        public const string sCTreeSinCosEncoderImage = "sincos_16.png";
        public const string sCTreeSinCosEncoderSelectedImage = "sincos_selected_16.png";
        /// <summary>
        /// Sensorless reuses the SinCos file names instead of a file of its own.
        /// </summary>
        public const string sCTreeSensorlessImage = "sincos_16.png";
        public const string sCTreeSensorlessSelectedImage = "sincos_selected_16.png";
        public const string sCTreeDigitalHallsImage = "encoder_digital_16.png";
        public const string sCTreeDigitalHallsSelectedImage = "encoder_digital_selected_16.png";
        /// <summary>
        /// These use the DCTachometer stem while the label is sCTachometerNode, so a search by one
        /// stem misses the other.
        /// </summary>
        public const string sCTreeDCTachometerImage = "tachometer_16.png";
        public const string sCTreeDCTachometerSelectedImage = "tachometer_selected_16.png";
        /// <summary>
        /// The Macros constants name program_memory files, matching the Program Memory text of
        /// sCMacrosNode rather than the constant name.
        /// </summary>
        public const string sCTreeMacrosImage = "program_memory_16.png";
        public const string sCTreeMacrosSelectedImage = "program_memory_selected_16.png";
    }  
}
