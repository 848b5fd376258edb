/*
 * Holds the single navigation tree of the manager: a hidden root node whose children are a
 * "Drives" node over the online controllers and, when offline mode is configured, an "Offline
 * Drives" node over the offline controllers. Callers address nodes by slash-separated name paths
 * such as "Drives/Ctrl/Group/Param", and the private helpers walk one segment per recursion level
 * to hide, select, test or refresh a node. A show-all flag decides whether HideNode removes
 * anything, and toggling it either restores each online controller's full node copy or reapplies
 * its own visibility, then fires the registered callback. ShowNode works the other way, copying a
 * single node back from a controller's ItemsBase into its visible Items at the matching depth.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using MCManager.ViewModels.ViewHelpers;
using Microsoft.Practices.Prism;
using Microsoft.Practices.Prism.Regions;
using CommonServiceLocator;
using Telerik.Windows.Controls;

namespace MCManager.Models
{
    /// <summary>
    /// Exposes the tree as a view model so bindings on Items and SettingsUpdatedDelegate receive
    /// change notifications.
    /// </summary>
    public class Tree : ViewModelBase
    {
        // singleton patern
        private Tree()
        {
            // Builds the root and its drive nodes once, at first access through Instance.
            InitTree();
        }

        /// <summary>
        /// Creates the tree lazily on first read and returns that same object on every later read.
        /// </summary>
        public static Tree Instance
        {
            get
            {
                if (instance == null)
                    instance = new Tree();
                return instance;
            }
        }

        /// <summary>
        /// Top-level nodes of the hidden root; replacing the collection raises a change
        /// notification so bound views rebind.
        /// </summary>
        public ObservableCollection<ITreeItem> Items
        {
            get { return _tree.Items; }
            set
            {
                _tree.Items = value;
                this.OnPropertyChanged("Items");
            }
        }

        /// <summary>
        /// The setter stores the inverse of the value first because OnShowAllSettings flips the
        /// flag, so the flag ends equal to the value, e.g. setting true stores false, then the
        /// toggle branch sets it back to true and restores all nodes.
        /// </summary>
        public bool ShowAllSettings
        {
            get { return _bShowAllSettings; }
            set
            {
                _bShowAllSettings = !value;
                OnShowAllSettings(value);
            }
        }

        /// <summary>
        /// Callback run after every show-all toggle so listeners can react to the changed node
        /// sets.
        /// </summary>
        public SettingsVisibilityUpdatedDelegate SettingsUpdatedDelegate
        {
            get { return _delegate; }
            set 
            { 
                _delegate = value;
                this.OnPropertyChanged("SettingsUpdatedDelegate");
            }
        }

        /// <summary>
        /// Toggles the show-all state; the argument is not read, only the current flag decides the
        /// branch.
        /// </summary>
        public void OnShowAllSettings(object arg)
        {
            // Currently showing everything: switch to filtered mode and have each online
            // controller reapply its own node visibility.
            if (_bShowAllSettings)
            {
                _bShowAllSettings = false;
                foreach (MotionController motionController in MCManagerClass.Instance.OnlineMControllers)
                {
                    motionController.setTreeNodesVisibility();
                }
            }
            else
            {
                // Currently filtered: switch to show-all and replace each online controller's
                // visible Items with a full copy of its ItemsBase, so later hides do not touch the
                // base set.
                _bShowAllSettings = true;
                foreach (MotionController motionController in MCManagerClass.Instance.OnlineMControllers)
                {
                    motionController.Items = motionController.copyAllNodes(motionController.ItemsBase);
                }
            }
            // Listeners are notified only after every controller has been updated.
            if (_delegate != null)
            {
                _delegate();
            }
        }

        /// <summary>
        /// Removes the node at the path from the visible tree, but only in filtered mode; while
        /// showing all settings the call does nothing.
        /// </summary>
        public void HideNode(String sNodePath)
        {
            if (!_bShowAllSettings)
            {
                HideItem(_tree, sNodePath);
            }
        }

        /// <summary>
        /// True only when every segment of the path matches a node name at successive depths below
        /// the root.
        /// </summary>
        public bool IsNodeVisible(String sNodePath)
        {
            return IsNodeVisible(_tree, sNodePath);
        }

        /// <summary>
        /// Clears selection throughout the tree first so exactly the target ends selected, then
        /// selects it and expands its ancestors.
        /// </summary>
        public void SelectNode(String sNodePath)
        {
            UnselectAllNodes();
            SelectItem(_tree, sNodePath);
        }

        /// <summary>
        /// Path segment 0 picks the online or offline controller list, segment 1 names the
        /// controller, and 3, 4 or 5 segments mean a node at depth one, two or three under that
        /// controller; shorter paths or other first segments do nothing.
        /// </summary>
        public void ShowNode(String sNodePath)
        {
            String[] dirNames = sNodePath.Split('/');
            if (dirNames.Length > 2)
            {
                MotionController motionController = null;
                String sNodeType = dirNames[0];
                String sControllerName = dirNames[1];
                if (sNodeType == "Drives")
                {
                    motionController = MCManagerClass.Instance.getOnlineMCByName(sControllerName);
                }
                else if (sNodeType == "Offline Drives")
                {
                    motionController = MCManagerClass.Instance.getOfflineMCByName(sControllerName);
                }

                // Unknown controller names leave motionController null and the whole call becomes
                // a no-op.
                if (motionController != null)
                {
                    TreeItem itemToAdd = null;
                    // Depth one, e.g. "Drives/Ctrl/Group": copy the node named by segment 2 from
                    // ItemsBase, keeping its selection and expansion state.
                    if (dirNames.Length == 3)
                    {
                        String sName = dirNames[2];
                        foreach (TreeItem item in motionController.ItemsBase)
                        {
                            if (item.Name == sName)
                            {
                                itemToAdd = new TreeItem(item);
                                itemToAdd.IsSelected = item.IsSelected;
                                itemToAdd.IsExpanded = item.IsExpanded;
                                break;
                            }
                        }
                        // Insert only when no visible node has that name, so repeated calls never
                        // duplicate it; it goes to the front and SortNodes then moves it by
                        // Position.
                        if (itemToAdd != null)
                        {
                            bool bFound = false;
                            foreach (TreeItem item in motionController.Items)
                            {
                                if (item.Name == sName)
                                {
                                    bFound = true;
                                    break;
                                }
                            }
                            if (!bFound)
                            {
                                motionController.Items.Insert(0, itemToAdd);
                                SortNodes(motionController.Items);
                            }
                        }
                    }
                    else if (dirNames.Length == 4)
                    {
                        // Depth two, e.g. "Drives/Ctrl/Group/Param": find the group in ItemsBase,
                        // then the child inside it.
                        String sGroupNodeName = dirNames[2];
                        String sName = dirNames[3];
                        foreach (TreeItem item in motionController.ItemsBase)
                        {
                            if (item.Name == sGroupNodeName)
                            {
                                foreach (TreeItem item1 in item.Items)
                                {
                                    if (item1.Name == sName)
                                    {
                                        itemToAdd = new TreeItem(item1);
                                        itemToAdd.IsSelected = item1.IsSelected;
                                        itemToAdd.IsExpanded = item1.IsExpanded;
                                        break;
                                    }
                                }
                                // Only the first group with a matching name is searched in the
                                // base set.
                                break;
                            }
                        }
                        if (itemToAdd != null)
                        {
                            // The copied child is inserted into each visible group with the
                            // matching name, and only if that group does not already contain it;
                            // if the group itself is hidden nothing is added.
                            foreach (TreeItem item in motionController.Items)
                            {
                                // find group
                                if (item.Name == sGroupNodeName)
                                {
                                    bool bFound = false;
                                    foreach (TreeItem item1 in item.Items)
                                    {
                                        if (item1.Name == sName)
                                        {
                                            bFound = true;
                                            break;
                                        }
                                    }
                                    if (!bFound)
                                    {
                                        item.Items.Insert(0, itemToAdd);
                                        SortNodes(item.Items);
                                    }
                                }
                            }
                        }
                    }
                    else if (dirNames.Length == 5)
                    {
                        // Depth three, e.g. "Drives/Ctrl/Group/Sub/Param": the same search one
                        // level deeper, through group and subgroup.
                        String sGroupNodeName = dirNames[2];
                        String sSubGroupNodeName = dirNames[3];
                        String sName = dirNames[4];
                        foreach (TreeItem item in motionController.ItemsBase)
                        {
                            if (item.Name == sGroupNodeName)
                            {
                                foreach (TreeItem item1 in item.Items)
                                {
                                    if (item1.Name == sSubGroupNodeName)
                                    {
                                        foreach (TreeItem item2 in item1.Items)
                                        {
                                            if (item2.Name == sName)
                                            {
                                                itemToAdd = new TreeItem(item2);
                                                itemToAdd.IsSelected = item2.IsSelected;
                                                itemToAdd.IsExpanded = item2.IsExpanded;
                                                break;
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        }
                        if (itemToAdd != null)
                        {
                            // Adds the copy under every visible subgroup with the matching names
                            // that lacks it; a hidden group or subgroup means nothing is shown.
                            foreach (TreeItem item in motionController.Items)
                            {
                                // find group
                                if (item.Name == sGroupNodeName)
                                {
                                    foreach (TreeItem item1 in item.Items)
                                    {
                                        if (item1.Name == sSubGroupNodeName)
                                        {
                                            bool bFound = false;
                                            foreach (TreeItem item2 in item1.Items)
                                            {
                                                if (item2.Name == sName)
                                                {
                                                    bFound = true;
                                                    break;
                                                }
                                            }
                                            if (!bFound)
                                            {
                                                item1.Items.Insert(0, itemToAdd);
                                                SortNodes(item1.Items);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Navigates the main region to the page URL with the object id and type appended as a
        /// query string, resolving the region manager through the service locator at call time.
        /// </summary>
        public void RequestNavigate(NavigationInfo navigationInfo)
        {
            UriQuery parameters = new UriQuery();
            parameters.Add("ID", navigationInfo.object_id);
            parameters.Add("Type", navigationInfo.type.ToString());
            
            // The URI is relative, so page_url must be a relative path that the region's views are
            // registered under.
            ServiceLocator.Current.GetInstance<IRegionManager>()
                .RequestNavigate("MainRegion", new Uri(navigationInfo.page_url + parameters.ToString(), UriKind.Relative));
        }

        /// <summary>
        /// Refreshes the not-synchronised marker, write button and summary text of the node at the
        /// path against the given controller.
        /// </summary>
        public void UpdateNodeNotSyncImageVisibility(String sNodePath, MotionController motionController)
        {
            UpdateNotSyncImageVisibility(_tree, sNodePath, motionController);
        }

        public void HideAllReadWriteButtons()
        {
            HideAllReadWriteButtons(_tree);
        }

        /// <summary>
        /// Recurses through all descendants: the read button is always collapsed, but the write
        /// button stays when the node shows the not-synchronised marker, so pending writes remain
        /// reachable.
        /// </summary>
        private void HideAllReadWriteButtons(ITreeItem iTreeItem)
        {
            if (iTreeItem != null && iTreeItem.Items != null)
            {
                foreach (ITreeItem item in iTreeItem.Items)
                {
                    if (item.NotSyncImageVisibility != Visibility.Visible)
                    {
                        item.WriteImageVisibility = Visibility.Collapsed;
                    }
                    item.ReadImageVisibility = Visibility.Collapsed;
                    HideAllReadWriteButtons(item);
                }
            }
        }

        private void InitTree()
        {
            // The root is never displayed; its name is not part of any path, which starts at its
            // children.
            _tree = new TreeItem("root", "root", MotionControllerType.Offline, "base", null);

            ObservableCollection<ITreeItem> rootItems = new ObservableCollection<ITreeItem>();

            TreeItem onlineDrives = new TreeItem("Drives", "Drives", MotionControllerType.Online, "OnlineStartView", null);
			// Icon paths for the online node are resolved through the shared image converter,
			// while the offline node below uses fixed relative paths.
			onlineDrives.IconName = (String)ResourceNames.ImageConverter.Convert(null, null, "online_drive_16.png", null);
            onlineDrives.IconNameSelected = (String)ResourceNames.ImageConverter.Convert(null, null, "online_drive_selected_16.png", null);
            // The node reuses the manager's controller collection itself, so controllers added or
            // removed there appear under this node without rebuilding the tree.
            onlineDrives.Items = MCManagerClass.Instance.OnlineMControllers;
            onlineDrives.IsExpanded = true;
            rootItems.Add(onlineDrives);

            // The offline node exists only when the configuration enables offline mode, so
            // "Offline Drives" paths match nothing otherwise.
            if ((Boolean)ConfigParametersManager.Instance.GetValue("offline_mode_active"))
            {
                TreeItem offlineDrives = new TreeItem("Offline Drives", "Offline Drives", MotionControllerType.Offline, "OfflineStartView", null);
                offlineDrives.IconName = "../Resources/offline_small.png";
                offlineDrives.IconNameSelected = "../Resources/offline_small.png";
                offlineDrives.Items = MCManagerClass.Instance.OfflineMControllers;
                offlineDrives.IsExpanded = true;
                rootItems.Add(offlineDrives);
            }

            _tree.Items = rootItems;
        }

        /// <summary>
        /// Shares the path walk of SelectItem, HideItem and IsNodeVisible: take the first segment,
        /// strip it plus the slash from the path, and recurse into the matching child until one
        /// segment is left, e.g. "Drives/Ctrl/Group" gives "Drives" with remainder "Ctrl/Group".
        /// </summary>
        private void UpdateNotSyncImageVisibility(ITreeItem obj, String sNodePath, MotionController motionController)
        {
            Boolean bFound = false;
            string[] dirNames = sNodePath.Split('/');
            String sCurNodeName = dirNames[0];
            if (dirNames.Length > 1)
            {
                int iIndex = sCurNodeName.Length + 1;
                sNodePath = sNodePath.Substring(iIndex, sNodePath.Length - iIndex);
            }
            else
            {
                bFound = true;
            }
            // Only the first child with a matching name is followed at each level; an unmatched
            // segment ends the walk silently.
            foreach (ITreeItem item in obj.Items)
            {
                if (item.Name == sCurNodeName)
                {
                    if (bFound)
                    {
                        // found
                        if (item.AssociatedCategory == null)
                            break;
                        // The marker and the write button both follow whether the category's
                        // values differ from the controller's, so a write button appears exactly
                        // when there is something to write.
                        item.NotSyncImageVisibility = CategoryHelper.AreNotSynchedCategoryValues((Category)item.AssociatedCategory, motionController)
                                                              ? Visibility.Visible : Visibility.Collapsed;
                        item.WriteImageVisibility = CategoryHelper.AreNotSynchedCategoryValues((Category)item.AssociatedCategory, motionController)
                                                              ? Visibility.Visible : Visibility.Collapsed;
                        // Tooltip-style summary listing the modified parameters under the
                        // category's localized description.
                        item.ResumeText = "Modified parameters in " + ((Category)item.AssociatedCategory).GetLocalizedDescription() + ":\n\n" +
                                          CategoryHelper.GetResumeModifiedCategoryInfo(((Category) item.AssociatedCategory), motionController);


                        break;
                    }
                    else
                    {
                        UpdateNotSyncImageVisibility(item, sNodePath, motionController);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Each ancestor on the path is expanded after its subtree has been handled so the selected
        /// node ends up visible in the view.
        /// </summary>
        private void SelectItem(ITreeItem obj, String sNodePath)
        {
            Boolean bFound = false;
            string[] dirNames = sNodePath.Split('/');
            String sCurNodeName = dirNames[0];
            if (dirNames.Length > 1)
            {
                int iIndex = sCurNodeName.Length+1;
                sNodePath = sNodePath.Substring(iIndex, sNodePath.Length - iIndex);
            }
            else
            {
                bFound = true;
            }
            foreach (ITreeItem item in obj.Items)
            {
                if (item.Name == sCurNodeName)
                {
                    if (bFound)
                    {
                        // found
                        item.IsSelected = true;
                        break;
                    }
                    else
                    {
                        SelectItem(item, sNodePath);
                        item.IsExpanded = true;
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Recursive helper for UnselectAllNodes; children whose Items is null are treated as
        /// leaves.
        /// </summary>
        private void UnselectNodes(ObservableCollection<ITreeItem> nodes)
        {
            foreach (ITreeItem item in nodes)
            {
                item.IsSelected = false;
                if (item.Items != null)
                {
                    UnselectNodes(item.Items);
                }
            }
        }

        /// <summary>
        /// Clears the top-level nodes and every descendant below them.
        /// </summary>
        private void UnselectAllNodes()
        {
            foreach (ITreeItem item in Items)
            {
                item.IsSelected = false;
                UnselectNodes(item.Items);
            }
        }

        /// <summary>
        /// Removes the first child matching the last path segment from its parent's visible
        /// collection.
        /// </summary>
        private void HideItem(ITreeItem obj, String sNodePath)
        {
            Boolean bFound = false;
            string[] dirNames = sNodePath.Split('/');
            String sCurNodeName = dirNames[0];
            if (dirNames.Length > 1)
            {
                int iIndex = sCurNodeName.Length + 1;
                sNodePath = sNodePath.Substring(iIndex, sNodePath.Length - iIndex);
            }
            else
            {
                bFound = true;
            }
            foreach (ITreeItem item in obj.Items)
            {
                if (item.Name == sCurNodeName)
                {
                    if (bFound)
                    {
                        // found
                        obj.Items.Remove(item);
                        // Leaving the loop right after Remove matters: continuing to enumerate a
                        // collection that has just changed would throw.
                        break;
                    }
                    else
                    {
                        HideItem(item, sNodePath);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Returns false as soon as a segment has no matching child at its level; a match on the
        /// last segment returns true.
        /// </summary>
        private Boolean IsNodeVisible(ITreeItem obj, String sNodePath)
        {
            Boolean bFound = false;
            string[] dirNames = sNodePath.Split('/');
            String sCurNodeName = dirNames[0];
            if (dirNames.Length > 1)
            {
                int iIndex = sCurNodeName.Length + 1;
                sNodePath = sNodePath.Substring(iIndex, sNodePath.Length - iIndex);
            }
            else
            {
                bFound = true;
            }
            foreach (ITreeItem item in obj.Items)
            {
                if (item.Name == sCurNodeName)
                {
                    if (bFound)
                    {
                        // found
                        return true;
                    }
                    else
                    {
                        return IsNodeVisible(item, sNodePath);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Enumerates a snapshot copy so the live collection can be edited inside the loop without
        /// invalidating the enumeration.
        /// </summary>
        private void SortNodes(ObservableCollection<ITreeItem> items)
        {
            ObservableCollection<ITreeItem> collection = new ObservableCollection<ITreeItem>(items);
            short i = 0;
            TreeItem lastItem = null;
            foreach (TreeItem item in collection)
            {
                if (i > 0)
                {
                    // When an item's Position is lower than the compared item's, the two entries
                    // at i-1 and i are removed and item then lastItem are reinserted there,
                    // swapping their order.
                    if (item.Position < lastItem.Position)
                    {
                        items.RemoveAt(i-1);
                        items.RemoveAt(i-1);
                        items.Insert(i - 1, item);
                        items.Insert(i, lastItem);
                    }
                }
                else
                {
                    lastItem = item;
                }
                i++;
            }
        }

        /// <summary>
        /// Hidden root node; its Items back the public Items property.
        /// </summary>
        private TreeItem _tree;
        /// <summary>
        /// True while every setting node is shown; HideNode checks it before removing anything.
        /// </summary>
        private Boolean _bShowAllSettings;
        private SettingsVisibilityUpdatedDelegate _delegate;
        /// <summary>
        /// Single shared tree created on first access to Instance.
        /// </summary>
        private static Tree instance = null;
    }
}
