/*
 * Represents one homing step of a composed program and turns it into a macro of controller
 * instructions. The constructor seeds the numeric parameters from the current values of the given
 * MotionController. It then switches on change notification by setting _bDelegateActive, and sets
 * Method last. Setting Method or Switch reruns the visibility logic, which shows or hides each
 * editable property by changing its DisplayAttribute and then calls the change delegate.
 * getMacroCode reads the current fields and builds the instruction list, and it also sets Size.
 * Parameter values stay strings until getMacroCode converts them.
 */
namespace MCComposer.Models {
    using System;
    using System.ComponentModel;
    using System.Linq;
    using Telerik.Windows.Controls;
    using System.ComponentModel.DataAnnotations;
using MCManager.Models;

    /// <summary>
    /// Represetns a Homing Function at the MCComposer
    /// </summary>
    public class HomingFunction : ComposerFunction, IComposerFunction
    {
        #region attributes

        /// <summary>
        /// Delegate for changed values
        /// </summary>
        private OnChangedValuesDelegate _changedValuesDelegate = null;

        /// <summary>
        /// Determines whether the function is active (visible or not)
        /// </summary>
        private bool _bIsActive;

        /// <summary>
        /// Number of emcl instruction lines of the function
        /// </summary>
        private UInt16 _u16Size;

        /// <summary>
        /// Optional comment line for the function
        /// </summary>
        private string _sComment;

        /// <summary>
        /// Instruction of the current line
        /// </summary>
        private UInt16 _u16Instruction;

        /// <summary>
        /// Label of the current line
        /// </summary>
        private string _sLabel;

        /// <summary>
        /// Homing Method
        /// </summary>
        private EHomingFunctionMethod _method;

        /// <summary>
        /// Homing Direction
        /// </summary>
        private EHomingFunctionDirection _direction;

        /// <summary>
        /// Switch Used
        /// </summary>
        private EHomingFunctionSwitch _switch;

        /// <summary>
        /// Falling or Rising edge
        /// </summary>
        private EHomingFunctionEdge _homeEdge;

        /// <summary>
        /// Acceleration Value
        /// </summary>
        private string _sAcceleration;

        /// <summary>
        /// Velocity for End Stop Value
        /// </summary>
        private string _sVelocityStopSearch;

        /// <summary>
        /// Force for End Stop Value
        /// </summary>
        private string _sForceEndstopDetection;
        /// <summary>
        /// Velocity for Index Search Value
        /// </summary>
        private string _sVelocityIndexSearch;

        /// <summary>
        /// Timeout Value
        /// </summary>
        private string _sTimeout;

        /// <summary>
        /// Home Offset Value
        /// </summary>
        private string _sHomeOffset;

        /// <summary>
        /// Controller the function belongs to. The first constructor reads its object values as
        /// defaults, and the copy constructor takes the same reference from the source function.
        /// </summary>
        private MotionController _myMC;

        /// <summary>
        /// True only while the current Method shows the Switch field. SetFieldsVisibilityByMethod
        /// sets it, and SetFieldsVisibilityBySwitch reads it to decide whether the switch-specific
        /// fields may be shown at all.
        /// </summary>
        private bool _bSwitchVisible;

        /// <summary>
        /// Gates the calls to Delegate from both visibility methods. It stays false while the
        /// constructors assign fields one by one, so no change callback fires for a half-built
        /// function.
        /// </summary>
        private bool _bDelegateActive;

        #endregion

        #region events

        /// <summary>
        /// When function fields are changed
        /// </summary>
        public event EventHandler FunctionFieldsChanged
        {
            // Subscribing to this event throws NotSupportedException, and removing a handler does
            // nothing, so the event never raises anything.
            add { throw new NotSupportedException(); }
            remove { }
        }
        #endregion

        #region constructors
        /// <summary>
        /// Constructor (creates a new object)
        /// </summary>
        /// <param name="valuesDelegate">Called when any attribute changed</param>
        public HomingFunction(OnChangedValuesDelegate valuesDelegate, MotionController mc)
        {
            // The callback is stored before any property is set, although _bDelegateActive keeps
            // it from being invoked until the parameters are in place.
            _changedValuesDelegate = valuesDelegate;
            _myMC = mc;
            _bSwitchVisible = false;
            Active = true;
            Label = "";
            _bDelegateActive = false;
            // Setting Switch here runs SetFieldsVisibilityBySwitch while _bSwitchVisible is still
            // false, so all six switch-dependent fields are hidden until Method is set below.
            Direction = EHomingFunctionDirection.Positive;
            Switch = EHomingFunctionSwitch.Home;
            HomeEdge = EHomingFunctionEdge.Rising;
            // Each parameter's initial text is the controller's current value for that object,
            // converted with the unsigned or signed reader matching the field. HomeOffset is read
            // signed, so a negative offset keeps its sign in the string.
            Acceleration = DataConverter.getNumericValueU32(_myMC.getObjectByIndex("0x609A", "0x00").Value).ToString();
            VelocityStopSearch = DataConverter.getNumericValueU32(_myMC.getObjectByIndex("0x6099", "0x01").Value).ToString();
            VelocityIndexSearch = DataConverter.getNumericValueU32(_myMC.getObjectByIndex("0x6099", "0x02").Value).ToString();
            ForceEndstopDetection = DataConverter.getNumericValueU16(_myMC.getObjectByIndex("0x2102", "0x02").Value).ToString();
            Timeout = DataConverter.getNumericValueU16(_myMC.getObjectByIndex("0x2102", "0x01").Value).ToString();
            HomeOffset = DataConverter.getNumericValue32(_myMC.getObjectByIndex("0x607C", "0x00").Value).ToString();
            // Change notification is enabled before Method is assigned, so the visibility pass
            // that the Method setter runs ends by calling Delegate once with all fields set.
            _bDelegateActive = true;
            // With UseCurrentPosition, only HomeOffset is left visible among the editable
            // parameters, besides Method itself.
            Method = EHomingFunctionMethod.UseCurrentPosition;
            // The returned macro is not kept here. The call sets Size to 10, so a newly created
            // function reports its instruction count right away.
            getMacroCode();
        }

        /// <summary>
        /// Constructor (creates a copy)
        /// </summary>
        /// <param name="origin_func">Function to be copied</param>
        public HomingFunction(IComposerFunction origin_func)
        {
            // Any failure inside the block, including the cast when origin_func is not a
            // HomingFunction, is replaced by a generic exception and the original one is
            // discarded.
            try
            {
                // The copy shares the source's controller object rather than receiving a new one.
                _myMC = ((HomingFunction)origin_func).SelectedController;
                _bSwitchVisible = false;
                // Keeps the Switch and Method setters below from invoking Delegate while fields
                // are still being copied.
                _bDelegateActive = false;
                Active = ((HomingFunction)origin_func).Active;
                Delegate = ((HomingFunction)origin_func).Delegate;
                Size = ((HomingFunction)origin_func).Size;
                Comment = ((HomingFunction)origin_func).Comment;
                Label = ((HomingFunction)origin_func).Label;
                Direction = ((HomingFunction)origin_func).Direction;
                Switch = ((HomingFunction)origin_func).Switch;
                HomeEdge = ((HomingFunction)origin_func).HomeEdge;
                Acceleration = ((HomingFunction)origin_func).Acceleration;
                VelocityStopSearch = ((HomingFunction)origin_func).VelocityStopSearch;
                ForceEndstopDetection = ((HomingFunction)origin_func).ForceEndstopDetection;
                VelocityIndexSearch = ((HomingFunction)origin_func).VelocityIndexSearch;
                Timeout = ((HomingFunction)origin_func).Timeout;
                HomeOffset = ((HomingFunction)origin_func).HomeOffset;
                // Method is copied last so that its visibility pass sees the already copied
                // Switch. _bDelegateActive is still false at this point, so the copy raises no
                // change callback.
                Method = ((HomingFunction)origin_func).Method;
                _bDelegateActive = true;
            }
            catch (Exception)
            {
                // Callers receive only this message; the type and detail of the underlying
                // exception are lost.
                throw new Exception("Unable to create function by copy");
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Selected Controller
        /// </summary>
        [Display(AutoGenerateField = false)]
        public MotionController SelectedController
        {
            // Read-only. It can only be set through a constructor.
            get
            {
                return _myMC;
            }
        }

        /// <summary>
        /// Determines whether the function is active (visible or not)
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public bool Active
        {
            get
            {
                return this._bIsActive;
            }
            set
            {
                this._bIsActive = value;
                OnPropertyChanged("Active");
            }
        }

        /// <summary>
        /// Called on functions changed
        /// </summary>
        [Display(AutoGenerateField = false)]
        public OnChangedValuesDelegate Delegate
        {
            get
            {
                return this._changedValuesDelegate;
            }
            set
            {
                this._changedValuesDelegate = value;
                OnPropertyChanged("Delegate");
            }
        }

        /// <summary>
        /// Function name
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public string Name
        {
            // Constant text, the same for every instance.
            get { return "Homing Function"; }
        }

        /// <summary>
        /// Function description
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public string Description
        {
            // Recomputed on each read from the current Method, which is why the Method setter
            // raises a change for Description as well.
            get
            {
                return this.GetDescription();
            }
        }

        /// <summary>
        /// Function Type (Clear, Compare,...)
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public EFunctionType Type
        {
            // Fixed to Homing for this class.
            get { return EFunctionType.Homing; }
        }

        /// <summary>
        /// Function type string
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public string TypeString
        {
            get
            {
                // Falls back to the enum member's name when the member carries no
                // DescriptionAttribute.
                string stringValue = this.Type.ToString();
                // The lookup uses the member name from ToString, so it expects Type to be a
                // defined enum member. For an undefined value GetField finds no field.
                System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])this.Type.GetType().GetField(this.Type.ToString()).GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (attributes.Length > 0)
                {
                    stringValue = attributes[0].Description;
                }
                return stringValue;
            }
        }

        /// <summary>
        /// EMCL instruction of the line
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public UInt16 Instruction
        {
            get
            {
                return _u16Instruction;
            }
            set
            {
                this._u16Instruction = value;
                OnPropertyChanged("Instruction");
            }
        }

        /// <summary>
        /// Label code
        /// </summary>
        [System.ComponentModel.DataAnnotations.Display(AutoGenerateField = false)]
        public string Label
        {
            get
            {
                return _sLabel;
            }
            set
            {
                this._sLabel = value;
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// Number of emcl instruction lines
        /// </summary>
        [Display(AutoGenerateField = false)]
        public UInt16 Size
        {
            get
            {
                return _u16Size;
            }
            set
            {
                this._u16Size = value;
                OnPropertyChanged("Size");
            }
        }

        /// <summary>
        /// Optional comment of the line
        /// </summary>
        [Display(AutoGenerateField = false)]
        public string Comment
        {
            get
            {
                return this._sComment;
            }
            set
            {
                this._sComment = value;
                OnPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Homing Method, defines the velocity and the reference point finding method
        /// </summary>
        [Display(Name = "Method", Order = 1, AutoGenerateField = true)]
        [RefreshProperties(RefreshProperties.All)]
        public EHomingFunctionMethod Method
        {
            // RefreshProperties.All asks a property grid to requery every property when this one
            // changes, so fields hidden or shown by the setter appear or disappear at once.
            get
            {
                return this._method;
            }
            set
            {
                // The value is stored before the visibility pass, because that pass reads _switch
                // and may reassign Switch.
                this._method = value;
                this.OnPropertyChanged("Method");
                this.SetFieldsVisibilityByMethod(value);
                // Description is derived from Method, so bindings to it are told to reread.
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Directions of the first velocity movement
        /// </summary>
        [Display(Name = "Direction", Order = 3, AutoGenerateField = true)]
        public EHomingFunctionDirection Direction
        {
            get
            {
                return this._direction;
            }
            set
            {
                this._direction = value;
                this.OnPropertyChanged("Direction");
            }
        }

        /// <summary>
        /// Switch to be used to determine the reference point
        /// </summary>
        [Display(Name = "Switch", Order = 4, AutoGenerateField = true)]
        [RefreshProperties(RefreshProperties.All)]
        public EHomingFunctionSwitch Switch
        {
            get
            {
                return this._switch;
            }
            set
            {
                // Setting Switch always reruns the switch-based visibility, even when the current
                // Method hides the Switch field. In that case all six dependent fields are hidden.
                this._switch = value;
                this.OnPropertyChanged("Switch");
                this.SetFieldsVisibilityBySwitch(value);
            }
        }

        /// <summary>
        /// Hall switch edge to be used
        /// </summary>
        [Display(Name = "Home Edge", Order = 5, AutoGenerateField = true)]
        public EHomingFunctionEdge HomeEdge
        {
            get
            {
                return this._homeEdge;
            }
            set
            {
                this._homeEdge = value;
                this.OnPropertyChanged("HomeEdge");
            }
        }

        /// <summary>
        /// Acceleration value
        /// </summary>
        [Display(Name = "Acceleration (c/s2)", Order = 6, AutoGenerateField = true)]
        public string Acceleration
        {
            // Numeric parameters are held as edited text. They are only converted to numbers in
            // getMacroCode, so invalid text is not rejected here.
            get
            {
                return this._sAcceleration;
            }
            set
            {
                this._sAcceleration = value;
                this.OnPropertyChanged("Acceleration");
            }
        }

        /// <summary>
        /// Velocity value for search end stop
        /// </summary>
        [Display(Name = "Velocity for End Stop (c/s)", Order = 7, AutoGenerateField = true)]
        public string VelocityStopSearch
        {
            get
            {
                return this._sVelocityStopSearch;
            }
            set
            {
                this._sVelocityStopSearch = value;
                this.OnPropertyChanged("VelocityStopSearch");
            }
        }

        /// <summary>
        /// Velocity value for search index
        /// </summary>
        [Display(Name = "Velocity for Index Search (c/s)", Order = 8, AutoGenerateField = true)]
        public string VelocityIndexSearch
        {
            get
            {
                return this._sVelocityIndexSearch;
            }
            set
            {
                this._sVelocityIndexSearch = value;
                this.OnPropertyChanged("VelocityIndexSearch");
            }
        }

        /// <summary>
        /// Force for End Stop Value
        /// </summary>
        [Display(Name = "Force for End Stop (‰r)", Order = 9, AutoGenerateField = true)]
        public string ForceEndstopDetection
        {
            get
            {
                return _sForceEndstopDetection;
            }
            set
            {
                _sForceEndstopDetection = value;
                OnPropertyChanged("ForceEndstopDetection");
            }
        }

        /// <summary>
        /// Timeout value
        /// </summary>
        [Display(Name = "Timeout (ms)", Order = 10, AutoGenerateField = true)]
        public string Timeout
        {
            get
            {
                return this._sTimeout;
            }
            set
            {
                this._sTimeout = value;
                this.OnPropertyChanged("Timeout");
            }
        }

        /// <summary>
        /// Home offset value
        /// </summary>
        [Display(Name = "Home Offset (c)", Order = 11, AutoGenerateField = true)]
        public string HomeOffset
        {
            get
            {
                return this._sHomeOffset;
            }
            set
            {
                this._sHomeOffset = value;
                this.OnPropertyChanged("HomeOffset");
            }
        }

        #endregion

        #region functions

        /// <summary>
        /// Force a refreshing of the Fields Visibility based on the current selected homing options
        /// </summary>
        public void RefreshFieldsVisibility()
        {
            // Assigning Method to itself reruns its setter, which reapplies the visibility for
            // this instance's Method and Switch and raises the change callbacks again.
            Method = Method;
        }

        /// <summary>
        /// Returns the description of the function.
        /// </summary>
        /// <returns>The description of the move function.</returns>
        private string GetDescription()
        {
            // Builds the text as "Method: " followed by the member's DescriptionAttribute text or,
            // without one, its name. For example, Endstop without a description gives "Method:
            // Endstop".
            EHomingFunctionMethod value = this.Method;
            string stringValue = value.ToString();
            DescriptionAttribute[] attributes = (DescriptionAttribute[])this.Method.GetType().GetField(this.Method.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                stringValue = attributes[0].Description;
            }
            return "Method: " + stringValue;
        }

        /// <summary>
        /// Set the given field visibility
        /// </summary>
        /// <param name="bVisible">true to set visible the field</param>
        /// <param name="sPropertyName">The name of the property to be set</param>
        private void SetFieldVisible(string sPropertyName, bool bVisible)
        {
            // The DisplayAttribute is taken from the property descriptors of the type, not of this
            // instance. The change therefore applies to the type metadata that every
            // HomingFunction shares, and the last instance to run this decides what the generated
            // fields show. sPropertyName must name a property of this class that has a
            // DisplayAttribute; otherwise the indexer yields null and reading Attributes throws.
            DisplayAttribute displayField = (DisplayAttribute)TypeDescriptor.GetProperties(this.GetType())[sPropertyName].Attributes[typeof(DisplayAttribute)];
            // The attribute is only written when the requested visibility differs from the current
            // one.
            if (displayField.AutoGenerateField != bVisible)
            {
                displayField.AutoGenerateField = bVisible;
            }
        }

        /// <summary>
        /// Set visible only the parameters to show based on the selected Homing Method
        /// </summary>
        /// <param name="homingMethod">Homing Method</param>
        private void SetFieldsVisibilityByMethod(EHomingFunctionMethod homingMethod)
        {
            // Every flag starts hidden, so a method value that no case handles leaves all these
            // fields hidden. _bSwitchVisible, however, keeps its previous value in that case.
            bool bDirection = false;
            bool bHomeEdge = false;
            bool bAcceleration = false;
            bool bVelocityFirstMovement = false;
            bool bVelocitySecondMovement = false;
            bool bForceEndSearch = false;
            bool bTimeout = false;
            bool bHomeOffset = false;

            // Each case lists the full field set for one method. For example, Endstop shows
            // Direction, Acceleration, VelocityStopSearch, ForceEndstopDetection, Timeout and
            // HomeOffset, and hides Switch, HomeEdge and VelocityIndexSearch.
            switch (homingMethod)
            {
                case EHomingFunctionMethod.UseCurrentPosition:
                    bDirection = false;
                    _bSwitchVisible = false;
                    bHomeEdge = false;
                    bAcceleration = false;
                    bVelocityFirstMovement = false;
                    bVelocitySecondMovement = false;
                    bForceEndSearch = false;
                    bTimeout = false;
                    bHomeOffset = true;
                    break;
                case EHomingFunctionMethod.Switch:
                    bDirection = true;
                    _bSwitchVisible = true;
                    bHomeEdge = true;
                    bAcceleration = false;
                    bVelocityFirstMovement = false;
                    bVelocitySecondMovement = false;
                    bForceEndSearch = false;
                    bTimeout = false;
                    bHomeOffset = false;
                    break;
                case EHomingFunctionMethod.Indexpulse:
                    bDirection = true;
                    _bSwitchVisible = false;
                    bHomeEdge = false;
                    bAcceleration = true;
                    bVelocityFirstMovement = false;
                    bVelocitySecondMovement = true;
                    bForceEndSearch = false;
                    bTimeout = true;
                    bHomeOffset = true;
                    break;
                case EHomingFunctionMethod.EndstopAndIndexpulse:
                    bDirection = true;
                    _bSwitchVisible = false;
                    bHomeEdge = false;
                    bAcceleration = true;
                    bVelocityFirstMovement = true;
                    bVelocitySecondMovement = true;
                    bForceEndSearch = true;
                    bTimeout = true;
                    bHomeOffset = true;
                    break;
                case EHomingFunctionMethod.Endstop:
                    bDirection = true;
                    _bSwitchVisible = false;
                    bHomeEdge = false;
                    bAcceleration = true;
                    bVelocityFirstMovement = true;
                    bVelocitySecondMovement = false;
                    bForceEndSearch = true;
                    bTimeout = true;
                    bHomeOffset = true;
                    break;
                case EHomingFunctionMethod.FollowingError:
                    bDirection = true;
                    _bSwitchVisible = false;
                    bHomeEdge = false;
                    bAcceleration = true;
                    bVelocityFirstMovement = false;
                    bVelocitySecondMovement = true;
                    bForceEndSearch = false;
                    bTimeout = true;
                    bHomeOffset = true;
                    break;
                case EHomingFunctionMethod.FollowingErrorAndIndexpulse:
                    bDirection = true;
                    _bSwitchVisible = false;
                    bHomeEdge = false;
                    bAcceleration = true;
                    bVelocityFirstMovement = true;
                    bVelocitySecondMovement = true;
                    bForceEndSearch = false;
                    bTimeout = true;
                    bHomeOffset = true;
                    break;
                default:
                    break;
            }

            // These three fields depend only on the method, so they are applied in both branches
            // below.
            this.SetFieldVisible("Direction", bDirection);
            this.SetFieldVisible("Switch", _bSwitchVisible);
            this.SetFieldVisible("ForceEndstopDetection", bForceEndSearch);

            // When the method uses a switch, the other six fields depend on the selected switch as
            // well. Reassigning Switch hands them to SetFieldsVisibilityBySwitch, which also calls
            // Delegate, so this method must not call it again in that branch.
            if (_bSwitchVisible)
            {
                // Reassigning the stored value changes nothing in the data. It only reruns the
                // Switch setter with _bSwitchVisible already updated.
                Switch = _switch;
            }
            else
            {
                // Without a switch, the method alone decides the remaining six fields.
                this.SetFieldVisible("HomeEdge", bHomeEdge);
                this.SetFieldVisible("Acceleration", bAcceleration);
                this.SetFieldVisible("VelocityStopSearch", bVelocityFirstMovement);
                this.SetFieldVisible("VelocityIndexSearch", bVelocitySecondMovement);
                this.SetFieldVisible("Timeout", bTimeout);
                this.SetFieldVisible("HomeOffset", bHomeOffset);

                // Notifies the owner once after all fields have been applied, but only after a
                // constructor has finished its setup.
                if (_bDelegateActive)
                {
                    Delegate();
                }
            }
        }

        /// <summary>
        /// Set visible only the parameters to show based on the selected switch
        /// </summary>
        /// <param name="switchValue">Switch value</param>
        private void SetFieldsVisibilityBySwitch(EHomingFunctionSwitch switchValue)
        {
            bool bHomeEdge = false;
            bool bAcceleration = false;
            bool bVelocityFirstMovement = false;
            bool bVelocitySecondMovement = false;
            bool bTimeout = false;
            bool bHomeOffset = false;

            // The switch choice only matters while the method shows the Switch field. Otherwise
            // every flag stays false and all six fields are hidden.
            if (_bSwitchVisible)
            {
                switch (switchValue)
                {
                    // Home and HomeAndIndex differ only in VelocityIndexSearch. The two
                    // mechanical-limit cases hide HomeEdge and differ in the same way.
                    case EHomingFunctionSwitch.Home:
                        bHomeEdge = true;
                        bAcceleration = true;
                        bVelocityFirstMovement = true;
                        bVelocitySecondMovement = false;
                        bTimeout = true;
                        bHomeOffset = true;
                        break;
                    case EHomingFunctionSwitch.HomeAndIndex:
                        bHomeEdge = true;
                        bAcceleration = true;
                        bVelocityFirstMovement = true;
                        bVelocitySecondMovement = true;
                        bTimeout = true;
                        bHomeOffset = true;
                        break;
                    case EHomingFunctionSwitch.MechanicalLimit:
                        bHomeEdge = false;
                        bAcceleration = true;
                        bVelocityFirstMovement = true;
                        bVelocitySecondMovement = false;
                        bTimeout = true;
                        bHomeOffset = true;
                        break;
                    case EHomingFunctionSwitch.MechanicalLimitAndIndex:
                        bHomeEdge = false;
                        bAcceleration = true;
                        bVelocityFirstMovement = true;
                        bVelocitySecondMovement = true;
                        bTimeout = true;
                        bHomeOffset = true;
                        break;
                    default:
                        break;
                }
            }

            // ForceEndstopDetection is not set here; it keeps the visibility that
            // SetFieldsVisibilityByMethod gave it.
            this.SetFieldVisible("HomeEdge", bHomeEdge);
            this.SetFieldVisible("Acceleration", bAcceleration);
            this.SetFieldVisible("VelocityStopSearch", bVelocityFirstMovement);
            this.SetFieldVisible("VelocityIndexSearch", bVelocitySecondMovement);
            this.SetFieldVisible("Timeout", bTimeout);
            this.SetFieldVisible("HomeOffset", bHomeOffset);

            // This is the single change notification for a switch-driven pass, whether it started
            // from the Switch setter or from SetFieldsVisibilityByMethod.
            if (_bDelegateActive)
            {
                Delegate();
            }
        }

        /// <summary>
        /// Builds the instruction list from the current fields. It always writes all seven
        /// parameters, including fields hidden for the current method, and then adds three fixed
        /// instructions. It also sets Size on each call.
        /// </summary>
        public EmclMacro getMacroCode()
        {
            int iType;
            long lValue;
            int iSwitchValue = 0;
            // The macro starts with a line that carries only the function's comment text.
            EmclMacro newMacro = new EmclMacro()
            {
                Instructions =
                {
                    new MacroInstruction("", "", "", _sComment)
                }
            };

            // Picks the method code from Method, plus Direction for every method except
            // UseCurrentPosition, plus Switch and HomeEdge for the Switch method. For example,
            // Endstop with Positive gives -4 and with Negative gives -3.
            if (_method == EHomingFunctionMethod.Endstop)
            {
                if (_direction == EHomingFunctionDirection.Positive)
                {
                    iSwitchValue = -4;
                }
                else
                {
                    iSwitchValue = -3;
                }
            }
            else if (_method == EHomingFunctionMethod.EndstopAndIndexpulse)
            {
                if (_direction == EHomingFunctionDirection.Positive)
                {
                    iSwitchValue = -2;
                }
                else
                {
                    iSwitchValue = -1;
                }
            }
            else if (_method == EHomingFunctionMethod.Indexpulse)
            {
                if (_direction == EHomingFunctionDirection.Positive)
                {
                    iSwitchValue = 34;
                }
                else
                {
                    iSwitchValue = 33;
                }
            }
            else if (_method == EHomingFunctionMethod.FollowingError)
            {
                if (_direction == EHomingFunctionDirection.Positive)
                {
                    iSwitchValue = -8;
                }
                else
                {
                    iSwitchValue = -7;
                }
            }
            else if (_method == EHomingFunctionMethod.FollowingErrorAndIndexpulse)
            {
                if (_direction == EHomingFunctionDirection.Positive)
                {
                    iSwitchValue = -6;
                }
                else
                {
                    iSwitchValue = -5;
                }
            }
            else if (_method == EHomingFunctionMethod.UseCurrentPosition)
            {
                // UseCurrentPosition ignores direction, switch and edge.
                iSwitchValue = 35;
            }
            else if (_method == EHomingFunctionMethod.Switch)
            {
                // For the Switch method, HomeEdge only changes the code for Home and HomeAndIndex.
                // The mechanical-limit switches map to one code per direction. A combination that
                // matches no branch leaves iSwitchValue at 0.
                if (_direction == EHomingFunctionDirection.Positive)
                {
                    if (_switch == EHomingFunctionSwitch.Home)
                    {
                        if (_homeEdge == EHomingFunctionEdge.Rising)
                        {
                            iSwitchValue = 19;
                        }
                        else
                        {
                            iSwitchValue = 20;
                        }
                    }
                    else if (_switch == EHomingFunctionSwitch.HomeAndIndex)
                    {
                        if (_homeEdge == EHomingFunctionEdge.Rising)
                        {
                            iSwitchValue = 3;
                        }
                        else
                        {
                            iSwitchValue = 4;
                        }
                    }
                    else if (_switch == EHomingFunctionSwitch.MechanicalLimit)
                    {
                        iSwitchValue = 18;
                    }
                    else if (_switch == EHomingFunctionSwitch.MechanicalLimitAndIndex)
                    {
                        iSwitchValue = 2;
                    }
                }
                else if (_direction == EHomingFunctionDirection.Negative)
                {
                    if (_switch == EHomingFunctionSwitch.Home)
                    {
                        if (_homeEdge == EHomingFunctionEdge.Rising)
                        {
                            iSwitchValue = 21;
                        }
                        else
                        {
                            iSwitchValue = 22;
                        }

                    }
                    else if (_switch == EHomingFunctionSwitch.HomeAndIndex)
                    {
                        if (_homeEdge == EHomingFunctionEdge.Rising)
                        {
                            iSwitchValue = 5;
                        }
                        else
                        {
                            iSwitchValue = 6;
                        }
                    }
                    else if (_switch == EHomingFunctionSwitch.MechanicalLimit)
                    {
                        iSwitchValue = 17;
                    }
                    else if (_switch == EHomingFunctionSwitch.MechanicalLimitAndIndex)
                    {
                        iSwitchValue = 1;
                    }
                }
            }

            // iSwitchValue is already an int, so the conversion leaves it unchanged.
            iType = Convert.ToInt32(iSwitchValue);
            // The int is sign-extended to long before the AND, so the mask keeps only its low 32
            // bits. Without the mask, a negative code would set all high bits and overwrite the
            // constant. For example, -4 becomes 0xFFFFFFFC, giving 0x00609810FFFFFFFC, which
            // ToString writes in decimal.
            lValue = 0x0060_9810_0000_0000 | (iType & 0x0000_0000_FFFF_FFFF);
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", lValue.ToString(), "Write Homming Method"));

            // The remaining parameters use the same pattern: the text is converted to a signed
            // 32-bit number, and its low 32 bits are ORed into a fixed upper part. For example, an
            // Acceleration of "1000" (0x3E8) gives 0x00609A40000003E8.
            iType = DataConverter.getNumericValue32(_sAcceleration);
            lValue = 0x0060_9A40_0000_0000 | (iType & 0x0000_0000_FFFF_FFFF);
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", lValue.ToString(), "Write Homming Acceleration"));

            iType = DataConverter.getNumericValue32(_sVelocityStopSearch);
            lValue = 0x0160_9940_0000_0000 | (iType & 0x0000_0000_FFFF_FFFF);
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", lValue.ToString(), "Write Velocity for End Stop"));

            iType = DataConverter.getNumericValue32(_sVelocityIndexSearch);
            lValue = 0x0260_9940_0000_0000 | (iType & 0x0000_0000_FFFF_FFFF);
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", lValue.ToString(), "Write Velocity for Index Search"));

            // ForceEndstopDetection and Timeout were read from the controller as 16-bit values,
            // but here they are converted and masked as 32-bit values like the others.
            iType = DataConverter.getNumericValue32(_sForceEndstopDetection);
            lValue = 0x0221_0220_0000_0000 | (iType & 0x0000_0000_FFFF_FFFF);
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", lValue.ToString(), "Write Force for End Stop"));

            iType = DataConverter.getNumericValue32(_sTimeout);
            lValue = 0x0121_0220_0000_0000 | (iType & 0x0000_0000_FFFF_FFFF);
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", lValue.ToString(), "Write Homing TimeOut"));

            // HomeOffset may be negative. The mask stores its two's-complement low word, so "-1"
            // gives 0x00607C40FFFFFFFF.
            iType = DataConverter.getNumericValue32(_sHomeOffset);
            lValue = 0x0060_7C40_0000_0000 | (iType & 0x0000_0000_FFFF_FFFF);
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", lValue.ToString(), "Write Homing Offset"));

            /* Call to Homing Command */
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x602C004000000005", "Call to Homing Function"));

            /* Homing Parameter = Mode Wait Reached */
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x622C004000000000", "Homing Parameter = Mode Wait Reached"));

            /* Call to BIOS */
            newMacro.Instructions.Add(new MacroInstruction("0x2c05", "0x03", "0x12C04400000003D", "Call to BIOS"));

            // Size counts the ten instructions after the leading comment line: seven parameter
            // writes plus the three fixed calls.
            Size = 10;

            // A new macro is built on each call, so changes made afterwards do not affect a macro
            // already returned.
            return newMacro;
        }

        #endregion
    }
}
