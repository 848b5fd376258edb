/*
 * Pairs an object with an optional error record and a flag that is set once an error is attached.
 * SubObjects lets results nest so that child entries can carry results of their own.
 */
using System.Collections.ObjectModel;

namespace MCManager.Models
{
    public class MCObjectIOResult
    {
        private MCObject            _object;
        private MCObjectErrorInfo   _error;
        private bool                _errorFound;

        /// <summary>
        /// No constructor creates this, so SubObjects is null until assigned.
        /// </summary>
        private ObservableCollection<MCObjectIOResult> _subObjects;

        /// <summary>
        /// The parameterless form leaves Object and ErrorInfo null and reports no error.
        /// </summary>
        public MCObjectIOResult()
        {
            this._object = null;
            this._error = null;
            this._errorFound = false;
        }

        /// <summary>
        /// A successful result for the object.
        /// </summary>
        public MCObjectIOResult(MCObject mc_object) : this(mc_object, null) { }

        public MCObjectIOResult(MCObject mc_object, MCObjectErrorInfo error_info)
        {
            this._object = mc_object;
            this._error = error_info;
            // The flag follows whether an error record was passed, so passing null yields a
            // successful result.
            this._errorFound = (this._error != null);
        }

        public MCObject Object
        {
            get { return this._object; }
            set { this._object = value; }
        }

        public MCObjectErrorInfo ErrorInfo
        {
            get { return this._error; }
            set
            {
                this._error = value;
                // Only a non-null value sets the flag. Assigning null afterwards leaves ErrorFound
                // true.
                if (this._error != null)
                    this._errorFound = true;
            }
        }

        public bool ErrorFound { get { return this._errorFound; } }

        public ObservableCollection<MCObjectIOResult> SubObjects
        {
            get { return this._subObjects; }
            set { this._subObjects = value; }
        }
    }
}
