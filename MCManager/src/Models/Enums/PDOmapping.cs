using MCManager.ViewModels.ViewHelpers;
using MCLocalization.Resources;

namespace MCManager.Models.Enums
{
    /// <summary>
    /// Tipos de PDO mapping
    /// </summary>
    public enum PDOmapping
    {
        /// <summary>
        /// PDO not mapped
        /// </summary>
        No = 0,

        /// <summary>
        /// PDO will be mapped as default
        /// </summary>
        Default,

        /// <summary>
        /// PDO can be mapped
        /// </summary>
        Optional,

        /// <summary>
        /// TPDO mapped object
        /// </summary>
        TPDO,

        /// <summary>
        /// RPDO mapped object
        /// </summary>
        RPDO
    }

}
