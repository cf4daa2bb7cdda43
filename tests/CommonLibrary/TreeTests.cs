/*
 * Tests TreeExplorer's loading and check-box behaviour. The first test fills the global signature
 * list and drives StepRawFileType's tree by clicks, checking how a leaf's check state spreads to
 * its parents. The second uses LazyModel, which counts how often each node's children are asked
 * for, to show that each node's children are read once and that a new model resets the view.
 * Clicks are given as a row and an x offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CommonLibrary.Components.Explorer.Tree;
using CommonLibrary.Components.Explorer.Tree.NodeControls;
using DataRecovery.Classes;
using DataRecovery.Steps;
using Xunit;

namespace Tests.CommonLibrary
{
    public class TreeTests
    {
        [Fact]
        public void RawFileTypesCheckAndCollect()
        {
            Ui.Run(() =>
            {
                // The signature list is static, so it is cleared to keep this test independent of
                // others.
                Signatures.SignaturesList.Clear();
                Signatures.SignaturesList.Add(1, new Signatures.FileSignatures { ID = 1, extension = "jpg", filetype = "JPEG image", Enabled = true });
                // Same extension as ID 1, so both are expected under one "jpg" node.
                Signatures.SignaturesList.Add(2, new Signatures.FileSignatures { ID = 2, extension = "jpg", filetype = "JPEG EXIF", Enabled = true });
                Signatures.SignaturesList.Add(3, new Signatures.FileSignatures { ID = 3, extension = "mp3", filetype = "MP3 sound" });
                var step = new StepRawFileType();
                var tree = step.Controls.OfType<TreeExplorer>().Single();

                // Only "All" is expanded, yet every signature leaf is there, checked.
                Func<CheckState, int[]> leaves = state => tree.AllNodes.Select(n => (Node)n.Tag)
                    .Where(n => n.Tag is int && n.CheckState == state).Select(n => (int)n.Tag).OrderBy(id => id).ToArray();
                Assert.Equal(new[] { 1, 2, 3 }, leaves(CheckState.Checked));

                var leaf = (Node)tree.AllNodes.Single(n => Equals(((Node)n.Tag).Tag, 2)).Tag;
                Assert.Equal("JPEG EXIF [jpg]", leaf.Text);
                tree.FindNodeByTag(leaf.Parent.Parent).Expand();
                tree.FindNodeByTag(leaf.Parent).Expand();

                // Rows: All, Images, jpg, JPEG image, JPEG EXIF (level 3), Audio.
                CheckState seen = CheckState.Checked;
                step.checkbox.CheckStateChanged += (s, e) => seen = ((Node)e.Path.LastNode).CheckState;
                // Row 4 is JPEG EXIF at level 3, so x = 3*16 + 16 + 5 = 69: past three 16-pixel
                // indents and the glyph, then 5 pixels into the check box.
                Ui.Click(tree, 4, 3 * 16 + 16 + 5);
                Assert.Equal(CheckState.Unchecked, seen);
                Assert.Equal(new[] { 2 }, leaves(CheckState.Unchecked));
                // With one of the two jpg leaves unchecked, jpg and All above it become
                // Indeterminate.
                Assert.Equal(CheckState.Indeterminate, leaf.Parent.CheckState);
                Assert.Equal(CheckState.Indeterminate, leaf.Parent.Parent.Parent.CheckState);

                // Clicking the same spot again checks the leaf back.
                Ui.Click(tree, 4, 3 * 16 + 16 + 5);
                Assert.Equal(new[] { 1, 2, 3 }, leaves(CheckState.Checked));
            });
        }

        private class LazyModel : ITreeModel
        {
            /// <summary>
            /// Counts GetChildren calls per parent. The root path has no last node and is counted
            /// as "".
            /// </summary>
            public readonly Dictionary<string, int> Asked = new Dictionary<string, int>();

            public IEnumerable GetChildren(TreePath treePath)
            {
                string name = (string)treePath.LastNode ?? "";
                Asked[name] = Asked.TryGetValue(name, out int n) ? n + 1 : 1;
                // Child names append "a" and "b" to the parent's name, so each node's tag spells
                // out its own path.
                yield return name + "a";
                yield return name + "b";
            }

            public bool IsLeaf(TreePath treePath)
            {
                // Paths of length 3 are leaves, so the tree has 2 + 4 + 8 = 14 nodes.
                return treePath.FullPath.Length == 3;
            }

            /// <summary>
            /// Never raised; the model does not change.
            /// </summary>
            public event EventHandler<TreeModelEventArgs> NodesChanged;
            public event EventHandler<TreeModelEventArgs> NodesInserted;
            public event EventHandler<TreeModelEventArgs> NodesRemoved;
            public event EventHandler<TreePathEventArgs> StructureChanged;
        }

        [Fact]
        public void ChildrenAreReadOnceOnFirstExpand()
        {
            Ui.Run(() =>
            {
                var model = new LazyModel();
                var box = new NodeCheckBox { EditEnabled = true };
                var tree = new TreeExplorer { Model = model };
                tree.NodeControls.Add(box);
                // Setting the model reads only the root's children.
                Assert.Equal(new[] { "" }, model.Asked.Keys);
                Assert.Null(tree.FindNodeByTag("aa"));

                var a = tree.FindNodeByTag("a");
                a.Expand();
                a.Expand();
                // Row 0 at x = 5 is a's glyph, so the two clicks collapse it and expand it again.
                Ui.Click(tree, 0, 5);
                Ui.Click(tree, 0, 5);
                Assert.Equal(1, model.Asked["a"]);
                Assert.False(model.Asked.ContainsKey("b"));
                // Rows: a, aa, ab, b; a click on b's glyph expands it.
                Ui.Click(tree, 3, 5);
                Assert.Same(tree.FindNodeByTag("ba"), tree.FindNode(new TreePath(new object[] { "b", "ba" })));

                // All 14 nodes are loaded by now, yet each parent was asked only once: the root
                // and six inner nodes give the 7 keys.
                Assert.Equal(14, tree.AllNodes.Count());
                Assert.True(model.Asked.Values.All(n => n == 1));
                Assert.Equal(7, model.Asked.Count);

                // A check box on a node without a CheckState property does nothing; a new model resets the view.
                Ui.Click(tree, 1, 16 + 16 + 2);
                Assert.Same(tree.FindNodeByTag("aa"), tree.SelectedNode);
                // A new model drops the old nodes and the selection.
                tree.Model = new LazyModel();
                Assert.Null(tree.SelectedNode);
                Assert.Null(tree.FindNodeByTag("aa"));
            });
        }
    }
}
