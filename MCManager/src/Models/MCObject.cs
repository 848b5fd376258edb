/*
 * Models one dictionary entry, addressed by a hex index and a subindex, and exposes it to bound
 * Telerik views through change notifications. An entry whose SubNumber is above zero acts as a
 * parent: its grid-facing type, access, size and value properties read as empty strings, and its
 * children sit in SubObjects. Category is a derived value, recomputed through CategoryHelper
 * whenever Index or SubIndex is assigned and after a copy. IsReadOnly combines the access type
 * with the index blacklist held by MCManagerClass.Instance.
 */
using MCLIB_NET;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    public class MCObject : ViewModelBase
    {
        /// <summary>
        /// Leaves every field at its default, so Category stays unset until Index or SubIndex is
        /// assigned.
        /// </summary>
        public MCObject() { }
        /// <summary>
        /// Deep copy: every backing field is copied directly, so no change notifications are
        /// raised, and each child is cloned recursively through this same constructor.
        /// </summary>
        public MCObject(MCObject mc_object)
        {
            _sName = mc_object._sName;
            _sIndex = mc_object._sIndex;
            _sSubIndex = mc_object._sSubIndex;
            _u8ObjectType = mc_object._u8ObjectType;
            _dataType = mc_object._dataType;
            _accessType = mc_object._accessType;
            _sDefaultValue = mc_object._sDefaultValue;
            _sValue = mc_object._sValue;
            _sSyncValue = mc_object._sSyncValue;
            _sMinValue = mc_object._sMinValue;
            _sMaxValue = mc_object._sMaxValue;
            _u8SubNumber = mc_object._u8SubNumber;
            _isPDOMappable = mc_object._isPDOMappable;

            // A null child collection on the source stays null on the copy, rather than becoming
            // an empty collection.
            if (mc_object.SubObjects != null)
            {
                _subObjects = new ObservableCollection<MCObject>();
                foreach (MCObject obj in mc_object._subObjects)
                {
                    _subObjects.Add(new MCObject(obj));
                }
            }
            else
            {
                _subObjects = null;
            }

            // Runs last so CategoryHelper receives the copy with all of its fields already
            // populated.
            _category = CategoryHelper.GetCategory(this);
        }

        private string _sName;
        public string Name { 
            get { return _sName; }
            set 
            { 
                _sName = value;
                OnPropertyChanged("Name");
            } 
        }

        /// <summary>
        /// Index of object in format 0x1000
        /// </summary>
        private string _sIndex;
        public string Index
        {
            get { return _sIndex; }
            set
            {
                _sIndex = value;
                OnPropertyChanged("Index");
                // The category depends on this object, so it is refreshed after every index
                // change.
                _category = CategoryHelper.GetCategory(this);
            }
        }

        /// <summary>
        /// SubIndex of index
        /// </summary>
        private string _sSubIndex;
        public string SubIndex
        {
            get { return _sSubIndex; }
            set
            {
                _sSubIndex = value;
                OnPropertyChanged("SubIndex");
                _category = CategoryHelper.GetCategory(this);
            }
        }

        /// <summary>
        /// Joins index and subindex for display: "0x1000" with "" gives "0x1000", and "0x1018" with
        /// "1" gives "0x1018, 1". Only the exact empty string suppresses the separator.
        /// </summary>
        public string DisplayIndex
        {
            get
            {
                if (_sSubIndex == "")
                    return _sIndex;
                else
                    return _sIndex + ", " + _sSubIndex;
            }
        }

        private byte _u8ObjectType;

        /// <summary>
        /// Tells generated grid columns not to offer a filter for this property; the same attribute
        /// recurs on the properties below.
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public byte ObjectType 
        {
            get { return _u8ObjectType; }
            set 
            {
                _u8ObjectType = value;
                OnPropertyChanged("ObjectType");
            }
        }

        private DataTypeValue _dataType;

        [Display(AutoGenerateFilter = false)]
        public DataTypeValue DataType
        {
            get { return _dataType; }
            set
            {
                _dataType = value;
                OnPropertyChanged("DataType");
            }
        }

        /// <summary>
        /// SubNumber is a byte, so the test below is true only when it is zero, meaning the entry
        /// has no children.
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public string DataTypeGrid
        {
            get
            {
                if (_u8SubNumber <= 0)
                    return _dataType.ToString();
                else
                    return "";
            }
        }

        /// <summary>
        /// Width in bytes of the integer types only, as text: "1", "2", "4" or "8". Any other data
        /// type, or a parent entry, yields "".
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public string DataByteSize
        {
            get
            {
                if (_u8SubNumber <= 0)
                {
                    switch (_dataType)
                    {
                        case DataTypeValue.UInt8: return "1";
                        case DataTypeValue.UInt16: return "2";
                        case DataTypeValue.UInt32: return "4";
                        case DataTypeValue.UInt64: return "8";
                        case DataTypeValue.Int8: return "1";
                        case DataTypeValue.Int16: return "2";
                        case DataTypeValue.Int32: return "4";
                        case DataTypeValue.Int64: return "8";
                    }
                }
                return "";
            }
        }

        private AccessTypeValue _accessType;

        [Display(AutoGenerateFilter = false)]
        public AccessTypeValue AccessType
        {
            get { return _accessType; }
            set
            {
                _accessType = value;
                OnPropertyChanged("AccessType");
            }
        }

        [Display(AutoGenerateFilter = false)]
        public string AccessTypeGrid
        {
            get
            {
                if (_u8SubNumber <= 0)
                    return _accessType.ToString();
                else
                    return "";
            }
        }

        /// <summary>
        /// Const and ReadOnly entries are read-only outright; any other entry is read-only only if
        /// its index is blacklisted.
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public bool IsReadOnly
        {
            get
            {
                if ((AccessType == AccessTypeValue.Const) || AccessType == AccessTypeValue.ReadOnly)
                {
                    return true;
                }
                else
                {
                    // Parses the index as hexadecimal, so "0x1000" becomes 4096. Text that is not
                    // valid hex throws a FormatException, and a value above 0xFFFF throws an
                    // OverflowException.
                    UInt16 indexCheck = Convert.ToUInt16(Index, 16);
                    if (MCManagerClass.Instance.IsInBlackList(indexCheck))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private string _sDefaultValue;

        [Display(AutoGenerateFilter = false)]
        public string DefaultValue
        {
            get { return _sDefaultValue; }
            set
            {
                _sDefaultValue = value;
                OnPropertyChanged("DefaultValue");
            }
        }

        private string _sValue;

        /// <summary>
        /// Parents report an empty value, but the setter still stores whatever it is given, and the
        /// copy constructor copies that stored value.
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public string Value
        {
            get
            {
                if (_u8SubNumber <= 0)
                    return _sValue;
                else
                    return "";
            }
            set
            {
                _sValue = value;

                OnPropertyChanged("Value");
            }
        }

        private string _sSyncValue;

        /// <summary>
        /// Follows the same parent rule as Value: the stored text is hidden whenever SubNumber is
        /// above zero.
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public string SyncValue
        {
            get
            {
                if (_u8SubNumber <= 0)
                    return _sSyncValue;
                else
                    return "";
            }
            set
            {
                _sSyncValue = value;
                OnPropertyChanged("SyncValue");
            }
        }

        private string _sMinValue;

        [Display(AutoGenerateFilter = false)]
        public string MinValue
        {
            get { return _sMinValue; }
            set
            {
                _sMinValue = value;
                OnPropertyChanged("MinValue");
            }
        }

        private string _sMaxValue;

        [Display(AutoGenerateFilter = false)]
        public string MaxValue
        {
            get { return _sMaxValue; }
            set
            {
                _sMaxValue = value;
                OnPropertyChanged("MaxValue");
            }
        }

        private byte _u8SubNumber;

        /// <summary>
        /// The number of children. Any non-zero value switches the grid-facing properties above to
        /// empty strings.
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public byte SubNumber
        {
            get { return _u8SubNumber; }
            set
            {
                _u8SubNumber = value;
                OnPropertyChanged("SubNumber");
            }
        }

        private ObservableCollection<MCObject> _subObjects;

        /// <summary>
        /// Null for entries that have no children; the copy constructor keeps that null rather than
        /// making an empty collection.
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public ObservableCollection<MCObject> SubObjects
        {
            get { return _subObjects; }
            set
            {
                _subObjects = value;
                OnPropertyChanged("SubObjects");
            }
        }

        private Enums.PDOmapping _isPDOMappable;

        [Display(AutoGenerateFilter = false)]
        public Enums.PDOmapping IsPDOMappable
        {
            get { return _isPDOMappable; }
            set
            {
                _isPDOMappable = value;
                OnPropertyChanged("IsPDOMappable");
            }
        }

        private Category _category;

        /// <summary>
        /// Has no setter; it changes only when Index or SubIndex is assigned, or when an entry is
        /// copied.
        /// </summary>
        [Display(AutoGenerateFilter = false)]
        public Category Category
        {
            get { return _category; }
        }
    }
}
