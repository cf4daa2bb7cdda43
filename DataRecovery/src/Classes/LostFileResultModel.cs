/*
 * Feeds a scanned drive's contents to a tree view as LostFileResultNode items built on demand.
 * Items are shown either as the folder hierarchy or grouped by file type. The tree asks
 * GetChildren for each expanded path: the empty path yields one drive root, and deeper paths yield
 * folder nodes and then file nodes. Both are filtered by the show-existing and show-zero-size
 * options fixed at construction. Check-box changes arrive through the handler hooked in the
 * constructor and are spread both ways: down to every loaded child, and up through each ancestor,
 * which becomes checked, unchecked or indeterminate from its children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonLibrary.Components.Explorer.Tree;
using CommonLibrary.Components.Explorer.Tree.NodeControls;
using Extractor.HardDrive;
using CommonLibrary.Helpers;
using DataRecovery.Forms;
using DataRecovery.Properties;

namespace DataRecovery.Classes
{
    public class LostFileResultModel : ITreeModel
    {
        /// <summary>
        /// Explorer walks the real folder tree. FileTypes walks the type grouping, which also
        /// changes how a node resolves its element in LostFileResultNode.GetFileSystemElement.
        /// </summary>
        public enum ModelType
        {
            Explorer = 0,
            FileTypes = 1
        }

        private Drive selectedDrive;
        private Image folder;
        private Image folderDeleted;
        private Image folderWithDeleted;
        private Image file;
        private Image marker;
        /// <summary>
        /// When false, only deleted items and folders with deleted files are listed, and folder
        /// counts switch from TotalFiles to TotalDeletedFiles.
        /// </summary>
        private bool showExistinFiles = true;
        /// <summary>
        /// When false, files whose Size is zero or less are hidden in both modes.
        /// </summary>
        private bool showZeroSizeFiles;
        private ModelType modelType;
        private WaitForm waitForm;

        /// <summary>
        /// Subscribing here means each user toggle of the check box runs ChangeNodeCheck on the
        /// toggled node.
        /// </summary>
        public LostFileResultModel(NodeCheckBox _checkbox, Drive _selectedDrive, bool _showExistinFiles, bool _showZeroSizeFiles, ModelType _modelType)
        {
            this.modelType = _modelType;
            this.selectedDrive = _selectedDrive;
            this.showExistinFiles = _showExistinFiles;
            this.showZeroSizeFiles = _showZeroSizeFiles;
            folder = Resources.FolderClosed;
            this.folderDeleted = Resources.FolderRed;
            file = Resources.blue_document;
            marker = Resources.delete2;
            folderWithDeleted = Resources.FolderWithDeleted;

            _checkbox.CheckStateChanged += new EventHandler<TreePathEventArgs>(_checkbox_CheckStateChanged);
        }

        /// <summary>
        /// Iterator method: no work runs until the tree enumerates the result, and each call builds
        /// new node objects. A child's check state therefore comes from its parent at load time,
        /// not from any earlier copy of that node.
        /// </summary>
        public IEnumerable GetChildren(TreePath treePath)
        {
            if (this.waitForm == null)
            {
                this.waitForm = new WaitForm();
            }
            // An empty path is the tree root. It yields one drive node with Reference 0, but only
            // when a file system exists and reports at least one file; otherwise the tree stays
            // empty.
            if (treePath.FullPath.Length == 0)
            {
                if (this.selectedDrive.fileSystem != null && this.selectedDrive.fileSystem.Files > 0)
                {
                    LostFileResultNode rootNode = new LostFileResultNode();
                    rootNode.Drive = this.selectedDrive;
                    rootNode.Reference = 0;
                    rootNode.FileName = selectedDrive.GetDriveName();
                    rootNode.FileSize = Utils.SizeToStr((long)this.selectedDrive.Size);
                    rootNode.Image = Resources.Hard_Disk_16x16;
                    yield return rootNode;
                }
            }
            else
            {
                LostFileResultNode currentSelected = treePath.LastNode as LostFileResultNode;

                if (this.modelType == ModelType.Explorer)
                {
                    // Folder ids are resolved by indexing the full element collection, so every id
                    // in Folders must exist there. File ids below go through a lookup that may
                    // return null instead.
                    foreach (ulong id in currentSelected.GetFileSystemElement(this.modelType).Folders)
                    {
                        FileSystemElement childFolder =
                                currentSelected.Drive.fileSystem.GetFileSystemElements()[id];
                        // Skips a folder that has nothing to show in the current mode, or a
                        // deleted folder that still has children. Also skips the root, lost, meta
                        // and raw special folders when they are empty. Example: with
                        // showExistinFiles false, a folder with TotalDeletedFiles 0 is hidden even
                        // if TotalFiles is 12.
                        if ((showExistinFiles && childFolder.TotalFiles == 0) ||
                            (!showExistinFiles && childFolder.TotalDeletedFiles == 0) ||
                            (childFolder.TotalDeletedFiles <= 0 && !showExistinFiles) ||
                            childFolder.IsDeleted && (childFolder.Folders.Count > 0 || childFolder.Files.Count > 0) ||
                            (childFolder.FileReference == currentSelected.Drive.fileSystem.RootDirectoryID && childFolder.Files.Count == 0 && childFolder.Folders.Count == 0) ||
                            (childFolder.FileReference == FileSystem.LostDirectoryID && childFolder.Files.Count == 0 && childFolder.Folders.Count == 0) ||
                            (childFolder.FileReference == FileSystem.MetaDirectoryID && childFolder.Files.Count == 0 && childFolder.Folders.Count == 0) ||
                            (childFolder.FileReference == FileSystem.RawDirectoryID && childFolder.Files.Count == 0 && childFolder.Folders.Count == 0))
                        {
                            continue;
                        }

                        LostFileResultNode resFolderNode = new LostFileResultNode();
                        resFolderNode.Drive = currentSelected.Drive;
                        resFolderNode.Reference = id;
                        resFolderNode.Parent = currentSelected;
                        // The child copies a Checked or Unchecked parent state. An Indeterminate
                        // parent gives an Unchecked child, so a freshly loaded node never starts
                        // as partial.
                        resFolderNode.CheckState =
                                       currentSelected.CheckState == System.Windows.Forms.CheckState.Indeterminate ?
                                           System.Windows.Forms.CheckState.Unchecked :
                                           currentSelected.CheckState;
                        resFolderNode.FileName = childFolder.Name;
                        // Folders show a file count, not a byte size: TotalFiles normally, and
                        // TotalDeletedFiles when only deleted items are shown.
                        resFolderNode.FileSize = String.Format("{0}", showExistinFiles ?
                                                                            childFolder.TotalFiles :
                                                                            childFolder.TotalDeletedFiles);
                        // Icon priority: any deleted files give the red folder. Otherwise
                        // IsIncludeDeleted picks the folder-with-deleted icon, and any other
                        // folder gets the plain icon.
                        if (childFolder.TotalDeletedFiles > 0)
                        {
                            resFolderNode.Image = folderDeleted;
                        }
                        else
                        {
                            resFolderNode.Image =
                                (childFolder.IsIncludeDeleted) ? folderWithDeleted : folder;
                        }

                        yield return resFolderNode;
                    }

                    foreach (ulong fileId in currentSelected.GetFileSystemElement(this.modelType).Files)
                    {
                        // Ids that resolve to no element are skipped rather than shown as empty
                        // nodes.
                        FileSystemElement resFile = currentSelected.Drive.fileSystem.GetFileSystemElement(fileId);
                        if (resFile == null)
                        {
                            continue;
                        }
                        // Hides non-deleted files when only deleted ones are wanted, and hides
                        // files of size 0 or less unless zero-size files are requested.
                        if ((!resFile.IsDeleted && !showExistinFiles) || (resFile.Size <= 0 && !showZeroSizeFiles))
                        {
                            continue;
                        }

                        LostFileResultNode resFileNode = new LostFileResultNode();
                        resFileNode.Drive = currentSelected.Drive;
                        resFileNode.Reference = fileId;
                        resFileNode.Parent = currentSelected;
                        resFileNode.CheckState =
                                       currentSelected.CheckState == System.Windows.Forms.CheckState.Indeterminate ?
                                           System.Windows.Forms.CheckState.Unchecked :
                                           currentSelected.CheckState;
                        resFileNode.FileName = resFile.Name;
                        resFileNode.FileSize = Utils.SizeToStr(resFile.Size);
                        // The icon comes from the extension lookup. Deleted files also get the
                        // marker image in DeletedMarker.
                        resFileNode.Image = ExtensionsHelper.GetDescription(resFile.Extension).ico;
                        if (resFile.IsDeleted)
                        {
                            resFileNode.DeletedMarker = marker;
                        }
                        yield return resFileNode;
                    }
                }

                // The current node's Reference is resolved in the type grouping; a reference with
                // no type element yields no children.
                if (this.modelType == ModelType.FileTypes)
                {
                    FileSystemElement typeNode = currentSelected.Drive.fileSystem.GetTypeSystemElement(currentSelected.Reference);
                    if (typeNode != null)
                    {
                        foreach (ulong item in typeNode.Folders)
                        {
                            FileSystemElement folderItem = currentSelected.Drive.fileSystem.GetTypeSystemElement(item);

                            // A type folder is listed only when it is non-empty and either
                            // includes deleted items or existing files are shown. Unlike Explorer
                            // mode, it never gets the red icon.
                            if (folderItem != null &&
                                (folderItem.IsIncludeDeleted || showExistinFiles) &&
                                (folderItem.Folders.Count > 0 || folderItem.Files.Count > 0))
                            {
                                LostFileResultNode resFolderNode = new LostFileResultNode();
                                resFolderNode.Drive = currentSelected.Drive;
                                resFolderNode.Reference = item;
                                resFolderNode.Parent = currentSelected;
                                resFolderNode.CheckState =
                                    currentSelected.CheckState == System.Windows.Forms.CheckState.Indeterminate ?
                                        System.Windows.Forms.CheckState.Unchecked :
                                        currentSelected.CheckState;
                                resFolderNode.FileName = folderItem.Name;
                                resFolderNode.FileSize = String.Format("{0}", showExistinFiles ?
                                                                                    folderItem.TotalFiles :
                                                                                    folderItem.TotalDeletedFiles);

                                resFolderNode.Image = folderItem.IsIncludeDeleted ?
                                    folderWithDeleted :
                                    folder;
                                yield return resFolderNode;
                            }
                        }
                        foreach (ulong item in typeNode.Files)
                        {
                            // Files in a type group are stored as ordinary file ids, so they are
                            // resolved through GetFileSystemElement. The same deleted and
                            // zero-size filters as Explorer mode apply, here written as conditions
                            // to include.
                            FileSystemElement fsItem = currentSelected.Drive.fileSystem.GetFileSystemElement(item);
                            if (fsItem != null &&
                                (fsItem.IsDeleted || showExistinFiles) &&
                                (fsItem.Size > 0 || showZeroSizeFiles))
                            {
                                LostFileResultNode resFileNode = new LostFileResultNode();
                                resFileNode.Drive = currentSelected.Drive;
                                resFileNode.Reference = item;
                                resFileNode.Parent = currentSelected;
                                resFileNode.CheckState =
                                               currentSelected.CheckState == System.Windows.Forms.CheckState.Indeterminate ?
                                                   System.Windows.Forms.CheckState.Unchecked :
                                                   currentSelected.CheckState;
                                resFileNode.FileName = fsItem.Name;
                                resFileNode.FileSize = Utils.SizeToStr(fsItem.Size);
                                resFileNode.Image = ExtensionsHelper.GetDescription(fsItem.Extension).ico;
                                if (fsItem.IsDeleted)
                                {
                                    resFileNode.DeletedMarker = marker;
                                }
                                yield return resFileNode;
                            }
                        }
                    }
                }
            }
            yield break;
        }

        /// <summary>
        /// A node is a leaf when its element has no folders and no files, or when no element is
        /// found. Raw child counts are used, so a folder whose children are all filtered out by
        /// GetChildren is still not a leaf.
        /// </summary>
        public bool IsLeaf(TreePath treePath)
        {
            bool result = true;
            LostFileResultNode node = (LostFileResultNode)treePath.LastNode;
            FileSystemElement item = node.GetFileSystemElement(this.modelType);
            if (item != null)
            {
                result = (item.Folders.Count == 0 && item.Files.Count == 0);
            }
            return result;
        }

        /// <summary>
        /// Recomputes the parent's state from its loaded children, then repeats one level up until
        /// a node has no parent. Any sibling whose state differs from node, or that is itself
        /// Indeterminate, makes the parent Indeterminate at once. When all match, the parent
        /// becomes Checked if they are checked, else Unchecked. Example: Checked and Unchecked give
        /// Indeterminate; Checked and Checked give Checked.
        /// </summary>
        private void checkParent(LostFileResultNode node)
        {
            if (node.Parent == null)
            {
                return;
            }
            CheckState or = CheckState.Unchecked;
            foreach (LostFileResultNode next in node.Parent.Nodes)
            {
                if (next.CheckState != CheckState.Unchecked)
                {
                    or = CheckState.Checked;
                }
                if (node.CheckState != next.CheckState || next.CheckState == CheckState.Indeterminate)
                {
                    node.Parent.CheckState = CheckState.Indeterminate;
                    this.checkParent((LostFileResultNode)node.Parent);
                    return;
                }
            }
            node.Parent.CheckState = or;
            this.checkParent((LostFileResultNode)node.Parent);
        }

        /// <summary>
        /// Pushes node's state depth first to every descendant already in Nodes. Children loaded
        /// later get it through the inheritance rule in GetChildren.
        /// </summary>
        private void checkChild(LostFileResultNode node)
        {
            if (node.Nodes.Count != 0)
            {
                foreach (LostFileResultNode current in node.Nodes)
                {
                    current.CheckState = node.CheckState;
                    this.checkChild(current);
                }
            }
        }

        /// <summary>
        /// Indeterminate is turned into Unchecked first, so the clicked node and all its
        /// descendants end in a definite state. The upward pass touches only ancestors and the
        /// downward pass only descendants, so their order does not change the result.
        /// </summary>
        public void ChangeNodeCheck(LostFileResultNode node)
        {
            if (node.CheckState == CheckState.Indeterminate)
            {
                node.CheckState = CheckState.Unchecked;
            }
            this.checkParent(node);
            this.checkChild(node);
        }

        public event EventHandler<TreeModelEventArgs> NodesChanged;
        public event EventHandler<TreeModelEventArgs> NodesInserted;
        public event EventHandler<TreeModelEventArgs> NodesRemoved;

        public event EventHandler<TreePathEventArgs> StructureChanged;

        /// <summary>
        /// e.Path.LastNode is the node whose box was toggled; nodes in this tree are created by
        /// GetChildren as LostFileResultNode.
        /// </summary>
        void _checkbox_CheckStateChanged(object sender, TreePathEventArgs e)
        {
            LostFileResultNode node = (LostFileResultNode)e.Path.LastNode;
            ChangeNodeCheck(node);
        }

    }
}
