/*
 * Runs every read, write, sync and summary operation on a drive's parameters for one category or
 * for all of them; the all-category forms loop over every Category value in the order
 * Enum.GetValues gives. Besides parameter work, it maps a dictionary object to its category
 * through a table of object indexes, and maps a category to the drive's tree path and page name.
 * The all-category write splits the caller's review rows by category name, the same names
 * GetReviewParametersInfo gives its top rows, and hands the commit only to the last category.
 * Helpers are created on first use and kept in one static map shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MCManager.ViewModels.ViewHelpers;

namespace MCManager.Models
{
    /// <summary>
    /// Entry point for the per-category work: each member hands the category to its
    /// *CategoryHelper. One helper per category serves every controller; it fetches the
    /// controller's objects again whenever another controller is passed.
    /// </summary>
    public static class CategoryHelper
    {
        /// <summary>
        /// Filled lazily by GetHelper and never cleared, so each category's helper lives for the
        /// rest of the program.
        /// </summary>
        private static readonly Dictionary<Category, BaseCategoryHelper> _helpers = new Dictionary<Category, BaseCategoryHelper>();

        /// <summary>
        /// Object index (hex) -> category, as each helper fetches its objects; "index/subindex"
        /// where a shared index belongs to another category for one subindex.
        /// </summary>
        private static readonly Dictionary<string, Category> _objectCategories = (
            "Communications:2000;SystemProtections:20C2,2101;Homing:2102,607C,6098,6099,609A;Shunt:2103;" +
            "Actuator:2310,6402,2103/01,2A05/01;Motor:2301,2700,2701,2702,6073,6075,6076,6080,2306/02;Commutation:2305,2306,2307;" +
            "DigitalEncoder:2311,2312,2313,608F;SinCosEncoder:2351,2352,2354;DigitalHalls:2321;AnalogHalls:2341,2342;" +
            "Sensorless:2360;SSIAbsoluteEncoder:2380,2383;AnalogSignal:23D0;AnalogTachometer:23F0;" +
            "Motion:2400,2507,6060,60C2,60C4;CommandSource:2430,2432,2433,2434,2435,2436;EnableDisable:2431,2A07;" +
            "PositionLoop:2500;VelocityLoop:2501;CurrentLoop:2502,2503,2504,60B2;" +
            "MotionLimits:2506,605A,6072,607D,607F,6085,60C5,60C6,60E0,60E1;MotionThresholds:2508,2509,6065,6066,6067,6068,606D,606E,606F,6070;" +
            "Profiler:6081,6083,6084,6087;FrictionCompensation:2800,2801,6091;Brake:2A05;" +
            "IO:2A02,2A03,2A04,2A06,2A08,2A09,2A10,2A11,60FD,60FE;" +
            "PDO:1400,1401,1402,1403,1600,1601,1602,1603,1800,1801,1802,1803,1A00,1A01,1A02,1A03")
            .Split(';').Select(entry => entry.Split(':'))
            .SelectMany(entry => entry[1].Split(',').Select(key => new KeyValuePair<string, Category>(key, (Category)Enum.Parse(typeof(Category), entry[0]))))
            .ToDictionary(pair => pair.Key, pair => pair.Value);

        /// <summary>
        /// Only the first call for a category uses motionController to build the helper. Later
        /// calls return the cached one whatever controller they pass, and each helper method
        /// receives the controller again as an argument.
        /// </summary>
        private static BaseCategoryHelper GetHelper(Category category, MotionController motionController)
        {
            BaseCategoryHelper helper;
            if (!_helpers.TryGetValue(category, out helper))
            {
                switch (category)
                {
                    // Each case builds that category's helper class; SSIAbsoluteEncoder and
                    // AnalogTachometer map to AbsoluteEncoderCategoryHelper and
                    // TachometerCategoryHelper, whose names differ from the category's.
                    case Category.CommandSource: helper = new CommandSourceCategoryHelper(motionController); break;
                    case Category.Actuator: helper = new ActuatorCategoryHelper(motionController); break;
                    case Category.Motor: helper = new MotorCategoryHelper(motionController); break;
                    case Category.Brake: helper = new BrakeCategoryHelper(motionController); break;
                    case Category.Commutation: helper = new CommutationCategoryHelper(motionController); break;
                    case Category.DigitalEncoder: helper = new DigitalEncoderCategoryHelper(motionController); break;
                    case Category.SSIAbsoluteEncoder: helper = new AbsoluteEncoderCategoryHelper(motionController); break;
                    case Category.SinCosEncoder: helper = new SinCosEncoderCategoryHelper(motionController); break;
                    case Category.DigitalHalls: helper = new DigitalHallsCategoryHelper(motionController); break;
                    case Category.Sensorless: helper = new SensorlessCategoryHelper(motionController); break;
                    case Category.AnalogHalls: helper = new AnalogHallsCategoryHelper(motionController); break;
                    case Category.AnalogSignal: helper = new AnalogSignalCategoryHelper(motionController); break;
                    case Category.AnalogTachometer: helper = new TachometerCategoryHelper(motionController); break;
                    case Category.CurrentLoop: helper = new CurrentLoopCategoryHelper(motionController); break;
                    case Category.VelocityLoop: helper = new VelocityLoopCategoryHelper(motionController); break;
                    case Category.PositionLoop: helper = new PositionLoopCategoryHelper(motionController); break;
                    case Category.Motion: helper = new MotionCategoryHelper(motionController); break;
                    case Category.MotionThresholds: helper = new MotionThresholdsCategoryHelper(motionController); break;
                    case Category.Profiler: helper = new ProfilerCategoryHelper(motionController); break;
                    case Category.IO: helper = new IOCategoryHelper(motionController); break;
                    case Category.PDO: helper = new PDOCategoryHelper(motionController); break;
                    case Category.EnableDisable: helper = new EnableDisableCategoryHelper(motionController); break;
                    case Category.MotionLimits: helper = new MotionLimitsCategoryHelper(motionController); break;
                    case Category.SystemProtections: helper = new SystemProtectionsCategoryHelper(motionController); break;
                    case Category.Homing: helper = new HomingCategoryHelper(motionController); break;
                    case Category.FrictionCompensation: helper = new FrictionCompensationCategoryHelper(motionController); break;
                    case Category.Shunt: helper = new ShuntCategoryHelper(motionController); break;
                    case Category.Communications: helper = new CommunicationsCategoryHelper(motionController); break;
                    // Any Category without its own case, such as Unknown, gets an
                    // UnknownCategoryHelper, which is cached like the others.
                    default: helper = new UnknownCategoryHelper(motionController); break;
                }
                // Stored before returning, so the switch runs at most once per category.
                _helpers[category] = helper;
            }
            return helper;
        }

        private static IEnumerable<Category> AllCategories
        {
            // Enum.GetValues returns the members sorted by value, and Unknown is one of them, so
            // every all-category loop below also visits it through its UnknownCategoryHelper.
            get { return Enum.GetValues(typeof(Category)).Cast<Category>(); }
        }

        // READ from the drive
        public static ObservableCollection<MCObjectErrorInfo> ReadParametersFromCategory(Category category, MotionController motionController)
        {
            return GetHelper(category, motionController).ReadParametersFromDrive(motionController, true);
        }

        public static ObservableCollection<MCObjectErrorInfo> ReadParametersFromAllCategories(MotionController motionController)
        {
            // Concatenates each category's error list in AllCategories order; ToList runs every
            // read before the collection is built.
            return new ObservableCollection<MCObjectErrorInfo>(AllCategories.SelectMany(category => ReadParametersFromCategory(category, motionController)).ToList());
        }

        // WRITE to the drive: only the review rows that are active (and, with writeOnlyModified,
        // not in sync) are written
        public static ObservableCollection<MCObjectErrorInfo> WriteParametersOfCategory(Category category, MotionController motionController, bool commitParameters,
            bool writeOnlyModified, bool updateDictionaryFromAppModelBeforeWriting, ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            return GetHelper(category, motionController).WriteParametersToDrive(motionController, commitParameters, true, writeOnlyModified, updateDictionaryFromAppModelBeforeWriting, reviewValues);
        }

        /// <summary>
        /// reviewValues holds one row per category (GetReviewParametersInfo) whose children are
        /// that category's rows. The commit, when asked, runs once after the last category.
        /// </summary>
        public static ObservableCollection<MCObjectErrorInfo> WriteParametersOfAllCategories(MotionController motionController, bool commitParameters,
            bool writeOnlyModified, bool updateDictionaryFromAppModelBeforeWriting, ObservableCollection<ReviewParameterInfo> reviewValues)
        {
            List<MCObjectErrorInfo> errors = new List<MCObjectErrorInfo>();
            // Materialized once, so that Last() below names the final category of the same
            // sequence the loop walks.
            List<Category> categories = AllCategories.ToList();
            foreach (Category category in categories)
            {
                // Matched by localized description, the Name GetReviewParametersInfo gives each
                // top row. A category with no matching row, for example one with no parameters, is
                // given an empty collection of rows instead of null.
                ReviewParameterInfo categoryInfo = reviewValues.FirstOrDefault(value => value.Name == category.GetLocalizedDescription());
                // The commit flag reaches only the final category: with commitParameters true,
                // every earlier call gets false and only the last gets true; with it false, every
                // call gets false.
                errors.AddRange(WriteParametersOfCategory(category, motionController, commitParameters && category == categories.Last(), writeOnlyModified,
                    updateDictionaryFromAppModelBeforeWriting, categoryInfo != null ? categoryInfo.ParametersInfoValues : new ObservableCollection<ReviewParameterInfo>()));
            }
            // Errors from every category are gathered, in loop order, into a single collection.
            return new ObservableCollection<MCObjectErrorInfo>(errors);
        }

        // UPDATE from/to the application
        public static void UpdateDictionaryFromApplicationModelFromCategory(Category category, MotionController motionController)
        {
            GetHelper(category, motionController).UpdateDictionaryFromApplicationModel(motionController);
        }

        public static void UpdateDictionaryFromApplicationModelFromAllCategories(MotionController motionController)
        {
            // Runs the categories one after another; an exception from any helper leaves the loop,
            // so the categories after it are not updated.
            foreach (Category category in AllCategories)
            {
                UpdateDictionaryFromApplicationModelFromCategory(category, motionController);
            }
        }

        public static void UpdateModelsFromDictionaryFromCategory(Category category, MotionController motionController)
        {
            GetHelper(category, motionController).UpdateModelsFromDictionary(motionController);
        }

        public static void UpdateModelsFromDictionaryFromAllCategories(MotionController motionController)
        {
            foreach (Category category in AllCategories)
            {
                UpdateModelsFromDictionaryFromCategory(category, motionController);
            }
        }

        // SYNC state
        public static bool AreNotSynchedCategoryValues(Category category, MotionController motionController)
        {
            return GetHelper(category, motionController).AreNotSynchedValues(motionController);
        }

        public static bool AreNotSynchedAllCategoryValues(MotionController motionController)
        {
            // Any stops at the first category that reports unsynced values, so the helpers of
            // later categories are neither asked nor, if not yet cached, created.
            return AllCategories.Any(category => AreNotSynchedCategoryValues(category, motionController));
        }

        public static void UpdateNodeNotSyncImageVisibilityFromCategory(Category category, MotionController motionController)
        {
            // Refreshes the marker on the node found by the path GetNodeCategoryPath builds; for a
            // category not in the tree, that is the drive's own node.
            Tree.Instance.UpdateNodeNotSyncImageVisibility(GetNodeCategoryPath(category, motionController), motionController);
        }

        public static void UpdateNodeNotSyncImageVisibilityFromAllCategories(MotionController motionController)
        {
            foreach (Category category in AllCategories)
            {
                UpdateNodeNotSyncImageVisibilityFromCategory(category, motionController);
            }
        }

        // GET OTHER INFO
        public static ObservableCollection<ReviewParameterInfo> GetFriendlyCategoryInfo(Category category, MotionController motionController, bool onlyModifiedObjects)
        {
            return GetHelper(category, motionController).GetFriendlyCategoryInfo(motionController, onlyModifiedObjects);
        }

        public static string GetResumeCategoryInfo(Category category, MotionController motionController)
        {
            return GetHelper(category, motionController).GetResumeCategoryInfo(motionController);
        }

        public static string GetResumeModifiedCategoryInfo(Category category, MotionController motionController)
        {
            return GetHelper(category, motionController).GetResumeModifiedCategoryInfo(motionController);
        }

        public static ObservableCollection<ReviewParameterInfo> GetMotionFriendlyCategoryInfo(Category category, MotionController motionController)
        {
            return GetHelper(category, motionController).GetMotionParameters(motionController);
        }

        /// <summary>
        /// One row per category that has parameters, named by the category's description, with
        /// the category's rows as children; the row is in sync when all its children are.
        /// </summary>
        public static ObservableCollection<ReviewParameterInfo> GetReviewParametersInfo(MotionController motionController)
        {
            ObservableCollection<ReviewParameterInfo> result = new ObservableCollection<ReviewParameterInfo>();
            foreach (Category category in AllCategories)
            {
                // Asks for every parameter, not only the modified ones, so the sync flag below
                // covers the whole category.
                ObservableCollection<ReviewParameterInfo> categoryValues = GetFriendlyCategoryInfo(category, motionController, false);
                // Categories with no rows are left out, so All below never runs on an empty list,
                // and a listed category is in sync only when each of its rows is.
                if (categoryValues.Count > 0)
                {
                    // The top row's name is what WriteParametersOfAllCategories matches on; its
                    // other three text fields are left empty.
                    result.Add(new ReviewParameterInfo(category.GetLocalizedDescription(), string.Empty, string.Empty, string.Empty, categoryValues.All(value => value.IsSync))
                    {
                        ParametersInfoValues = categoryValues
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// The category an object of the dictionary belongs to; Unknown for an object no
        /// category reads.
        /// </summary>
        public static Category GetCategory(MCObject mcObject)
        {
            Category category;
            try
            {
                // Table keys are upper-case hex: the index padded to four digits, optionally
                // followed by "/" and the subindex padded to two, as in "2306/02". The table text
                // is split on ';' into "Category:keys" entries, and each comma-separated key maps
                // to the parsed Category, so a repeated key or an unknown category name would make
                // the type initializer throw at first use. An index above 0xFFFF formats to more
                // than four digits and matches no key.
                string index = DataConverter.getNumericValueU32(mcObject.Index).ToString("X4");
                // The index/subindex key is tried first, so its override wins. Index 0x2306 with
                // subindex 2 gives "2306/02", which is Motor, while subindex 1 finds no such key
                // and falls back to "2306", which is Commutation. A null or empty subindex goes
                // straight to the index alone.
                if ((!string.IsNullOrEmpty(mcObject.SubIndex) && _objectCategories.TryGetValue(index + "/" + DataConverter.getNumericValueU8(mcObject.SubIndex).ToString("X2"), out category))
                    || _objectCategories.TryGetValue(index, out category))
                {
                    return category;
                }
            }
            catch (Exception)
            {
            }
            // Reached when neither key matches, or when converting Index or SubIndex throws, since
            // that exception is swallowed above.
            return Category.Unknown;
        }

        // TREE and pages: the tree MotionController builds for an online drive
        private static readonly Dictionary<Category, string[]> _nodes = new Dictionary<Category, string[]>
        {
            { Category.Communications, new[] { "Communications", "CommunicationsSettings" } },
            { Category.PDO, new[] { "Communications/PDO", "PDOSettings" } },
            { Category.Actuator, new[] { "Actuator", "ActuatorSettings" } },
            { Category.Motor, new[] { "Actuator/Motor", "MotorSettings" } },
            { Category.Commutation, new[] { "Actuator/Motor/Commutation", "CommutationSettings" } },
            { Category.Brake, new[] { "Actuator/Brake", "BrakeSettings" } },
            { Category.Shunt, new[] { "Actuator/Shunt", "ShuntSettings" } },
            { Category.DigitalEncoder, new[] { "Actuator/Digital Encoder", "SensorDigitalEncoder" } },
            { Category.SSIAbsoluteEncoder, new[] { "Actuator/SSI Absolute Encoder", "SensorAbsoluteEncoder" } },
            { Category.SinCosEncoder, new[] { "Actuator/SinCos Encoder", "SensorSinCos" } },
            { Category.DigitalHalls, new[] { "Actuator/Digital Halls", "SensorDigitalHalls" } },
            { Category.AnalogHalls, new[] { "Actuator/Analog Halls", "SensorAnalogHalls" } },
            { Category.AnalogSignal, new[] { "Actuator/Analog Signal", "SensorAnalogSignalView" } },
            { Category.AnalogTachometer, new[] { "Actuator/Analog Tachometer", "SensorTachometer" } },
            { Category.Sensorless, new[] { "Actuator/Sensorless", "SensorSensorless" } },
            { Category.Motion, new[] { "Motion", "MotionSettings" } },
            { Category.CommandSource, new[] { "Motion/Command Source", "SourcesSettings" } },
            { Category.MotionLimits, new[] { "Motion/Limits", "MotionLimitsSettings" } },
            { Category.MotionThresholds, new[] { "Motion/Thresholds", "ThresholdsSettings" } },
            { Category.Profiler, new[] { "Motion/Profiler", "ProfilerSettings" } },
            { Category.PositionLoop, new[] { "Motion/Position Control", "PositionLoop" } },
            { Category.VelocityLoop, new[] { "Motion/Velocity Control", "VelocityLoop" } },
            { Category.CurrentLoop, new[] { "Motion/Torque Control", "TorqueLoop" } },
            { Category.Homing, new[] { "Homing", "HomingSettings" } },
            { Category.EnableDisable, new[] { "Enable-Disable", "EnableDisableSettings" } },
            { Category.IO, new[] { "Inputs Outputs", "IOSettings" } },
            { Category.SystemProtections, new[] { "Protections", "SystemProtectionsSettings" } },
            { Category.FrictionCompensation, new[] { "Friction Compensation", "FrictionCompensationSettings" } },
        };

        /// <summary>
        /// "Drives/&lt;drive&gt;/Actuator/Motor" ("Offline Drives" for an offline drive); the
        /// drive's own node for a category the tree does not hold.
        /// </summary>
        public static string GetNodeCategoryPath(Category category, MotionController motionController)
        {
            // Any Type other than Online is placed under "Offline Drives/".
            string path = (motionController.Type == MotionControllerType.Online ? "Drives/" : "Offline Drives/") + motionController.Name;
            // Each _nodes entry holds the node path below the drive at [0] and the page name at
            // [1]: an online drive "Axis1" with Motor gives "Drives/Axis1/Actuator/Motor".
            return _nodes.ContainsKey(category) ? path + "/" + _nodes[category][0] : path;
        }

        /// <summary>
        /// The page the category's tree node navigates to; the drive's page for a category the
        /// tree does not hold.
        /// </summary>
        public static string GetPageURIFromCategory(Category category)
        {
            // A category absent from _nodes, such as Unknown, opens the drive's page,
            // "OnlineMCView", which matches the drive node GetNodeCategoryPath returns for it.
            return _nodes.ContainsKey(category) ? _nodes[category][1] : "OnlineMCView";
        }
    }
}
