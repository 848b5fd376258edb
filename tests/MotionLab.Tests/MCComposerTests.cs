using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using MCComposer.Models;
using MCManager.Models;
using Xunit;

namespace MotionLab.Tests
{
    public class MCComposerTests
    {
        // A block without WPF: the real blocks read Application.Current when built.
        class Block : IComposerFunction
        {
            /// <summary>
            /// Label starts as "" so the undo check can compare against it.
            /// </summary>
            public Block(ushort size, bool active = true) { Size = size; Active = active; Label = ""; }
            public Block(IComposerFunction origin) : this(origin.Size, origin.Active) { Label = origin.Label; }
            public bool Active { get; set; }
            public OnChangedValuesDelegate Delegate { get; set; }
            public string Name { get { return "Block"; } }
            public EFunctionType Type { get { return EFunctionType.Wait; } }
            public ushort Instruction { get; set; }
            public string Label { get; set; }
            public ushort Size { get; set; }
            public event EventHandler FunctionFieldsChanged { add { } remove { } }
            public EmclMacro getMacroCode() { return new EmclMacro(); }
            public void RefreshFieldsVisibility() { }
        }

        // addFunction (its "is JumpFunction" checks) and getMacroCode load the block types, whose
        // base holds a Brush, so these go through Functions, CreateUnDo and UpdateMemoryUsage.
        [Fact]
        public void UndoStepsBackToTheSnapshotBeforeAndRedoForward()
        {
            var macro = new ComposerMacro(3, "");
            var first = new Block(2);
            macro.Functions.Add(first);
            macro.CreateUnDo();
            macro.Functions.Add(new Block(5));
            macro.CreateUnDo();
            // The live block is changed after both snapshots. Undo gives back "", so snapshots
            // hold copies rather than the blocks themselves.
            first.Label = "changed after the snapshot";

            // Undo returns to the state recorded by the previous snapshot, down to the empty
            // macro.
            macro.UnDo();
            Assert.Equal(new ushort[] { 2 }, macro.Functions.Select(f => f.Size));
            Assert.Equal("", macro.Functions[0].Label);

            macro.ReDo();
            Assert.Equal(new ushort[] { 2, 5 }, macro.Functions.Select(f => f.Size));
            macro.UnDo();
            macro.UnDo();
            Assert.Empty(macro.Functions);
            // Both undone steps wait to be redone.
            Assert.Equal(2, macro.RedoSize);

            macro.Functions.Add(new Block(1));
            macro.CreateUnDo();
            // A new snapshot drops the redo history.
            Assert.Equal(0, macro.RedoSize);
        }

        [Fact]
        public void MemoryCountsOnlyActiveBlocksAndNumbersThem()
        {
            var macro = new ComposerMacro(0, "");
            macro.Functions.Add(new Block(100));
            macro.Functions.Add(new Block(9, false));
            macro.Functions.Add(new Block(28));
            macro.UpdateMemoryUsage();

            // 100 + 28 = 128; the inactive 9 is not counted.
            Assert.Equal(128, macro.Memory.UsedMemory);
            Assert.Equal(0, macro.Memory.FreeMemory);
            // Only active blocks get numbers, counted from 0. The inactive one takes none of its
            // own, so the next active block is 1.
            Assert.Equal(new ushort[] { 0, 0, 1 }, macro.Functions.Select(f => f.Instruction));
        }

        [Fact]
        public void XimfFileKeepsTheMacrosThroughSaveAndLoad()
        {
            // Ends with a separator because the test builds paths as dir plus file name.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            var serializer = new ComposerFileSerializer();
            var file = new ComposerFile("all.ximf");
            file.GetMacro(0).Description = "home";
            file.GetMacro(59).Description = "last";

            serializer.SaveAllMacrosToFile(dir, "all.ximf", file);
            ComposerFile loaded = serializer.LoadComposerFile(dir, "all.ximf", null, null);
            Assert.Equal("all.ximf", loaded.Name);
            Assert.Equal(file.Macros.Select(m => m.Description), loaded.Macros.Select(m => m.Description));

            // A single-macro file loads as a whole file: only macro 59 carries a description, and
            // the others are empty.
            serializer.SaveSingleMacroToFile(dir, "one.ximf", file.GetMacro(59));
            loaded = serializer.LoadComposerFile(dir, "one.ximf", null, null);
            Assert.Equal("last", loaded.GetMacro(59).Description);
            Assert.Equal("", loaded.GetMacro(0).Description);

            File.WriteAllText(dir + "other.ximf", "<Other />");
            // A file whose root is not a composer file throws instead of loading empty.
            Assert.Throws<Exception>(() => ComposerFileManager.Instance.LoadComposerFile(dir, "other.ximf", null, null));
        }

        [Fact]
        public void EveryFunctionTypeNameParsesBackFromTheListedName()
        {
            foreach (EFunctionType type in Enum.GetValues(typeof(EFunctionType)))
            {
                var attributes = (DescriptionAttribute[])typeof(EFunctionType).GetField(type.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
                string shown = attributes.Length != 0 ? attributes[0].Description : type.ToString();
                // The listed name is the Description, with spaces. Removing the spaces must give
                // the member name back for every member.
                Assert.Equal(type, (EFunctionType)Enum.Parse(typeof(EFunctionType), shown.Replace(" ", "")));
            }
        }
    }
}
