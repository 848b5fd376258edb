/*
 * A mutable struct of public fields, whose default has null strings and type Offline.
 */
namespace MCManager.Models
{
    public struct NavigationInfo
    {
        public string object_id;
        public string page_url;
        public MotionControllerType type;
    }
}
