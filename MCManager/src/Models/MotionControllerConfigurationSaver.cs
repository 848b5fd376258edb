using System;
using System.Collections.Generic;

namespace MCManager.Models
{
    /// <summary>
    /// Class that contains the settings to save inside a motion controller file or a drive database 
    /// </summary>
    public class MotionControllerConfigurationSaver
    {
        
        /// <summary>
        /// Class constructor
        /// </summary>
        public MotionControllerConfigurationSaver() 
        {

        }

        /// <summary>
        /// Created on first add or get, so a fresh saver returns null for every key instead of
        /// throwing.
        /// </summary>
        private Dictionary<string,object> _savedObjects;

        /// <summary>
        /// Adss a saved object in the dictionary
        /// </summary>
        /// <param name="sKey">Key</param>
        /// <param name="savedObject">Object that containes the save settings of that object</param>
        public void addSavedObject(string sKey, object savedObject)
        {
            if(_savedObjects == null)
            {
                _savedObjects = new Dictionary<string, object>();
            }
            // Replaces any entry already stored under the same key; a null key throws
            // ArgumentNullException.
            _savedObjects[sKey] = savedObject;            
        }

        /// <summary>
        /// Returns the save settings of an object by its key
        /// </summary>
        /// <param name="sKey">Key</param>
        /// <returns>Object with the save settings</returns>
        public object getSavedObject(string sKey)
        {
            if (_savedObjects == null)
            {
                _savedObjects = new Dictionary<string, object>();
            }
            // A missing key returns null, the same as a key stored with a null value.
            if (_savedObjects.ContainsKey(sKey))
            {
                return _savedObjects[sKey];
            }
            return null;
        }

    }
}
