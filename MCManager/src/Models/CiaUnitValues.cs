/*
 * Holds unsigned 32-bit unit codes for position, velocity and acceleration as compile-time
 * constants, with no methods or state.
 */
namespace MCManager.Models
{
    public class CiaUnitValues
    {
        public const uint c = 0xB50000;
        public const uint mm = 0xFD010000;
        public const uint m = 0x010000;
        public const uint um = 0xFA010000;
        public const uint rev = 0xB40000;
        public const uint rad = 0x100000;
        public const uint deg = 0x410000;
        /// <summary>
        /// Each of c_s, mm_s, m_s, um_s, rad_s and deg_s equals its position constant plus 0x0300,
        /// for example c 0xB50000 to c_s 0xB50300.
        /// </summary>
        public const uint c_s = 0xB50300;
        public const uint mm_s = 0xFD010300;
        public const uint m_s = 0x010300;
        public const uint um_s = 0xFA010300;
        public const uint rpm = 0xB44700;
        public const uint rad_s = 0x100300;
        public const uint deg_s = 0x410300;
        /// <summary>
        /// Each acceleration code is its position code plus 0x5700; rpm is rev plus 0x4700, and
        /// rpm_s fits neither pattern.
        /// </summary>
        public const uint c_s2 = 0xB55700;
        public const uint mm_s2 = 0xFD015700;
        public const uint m_s2 = 0x015700;
        public const uint um_s2 = 0xFA015700;
        public const uint rev_s2 = 0xB45700;
        public const uint rad_s2 = 0x105700;
        public const uint deg_s2 = 0x415700;
        public const uint rpm_s = 0xC00000;
    }
}
