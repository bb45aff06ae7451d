using System;
using System.IO;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using MoNo.Core;
using MoNo.Studio;
using Xunit;

namespace MoNo.Tests
{
    // Types holding a System.Windows.Media.Color (ViewportSetting, the snapshot records) cannot be
    // loaded under Mono, which has no PresentationCore: their jobs are not tested here.
    public class Part004Tests
    {
        // Serialization takes its serializers from CoreUT.PluginContainer, which the Part002 tests
        // fill with the assemblies that load under Mono.
        static Part004Tests()
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Part002SceneFactoryTests).TypeHandle);
        }

        // The document is an array of arrays, which the core's own array serializer writes.
        private class ArrayModel : StudioAppModel<object[]>
        {
            public ArrayModel() : base(() => new object[0]) { }
            public override void ClearSerializableData() { Document.Val = new object[0]; }
            public override bool SetSerializableData(object data) { Document.Val = (object[])data; return true; }
            public override object GetSerializableData() { return Document.Val; }
        }

        private class FixedStrings : System.Resources.ResourceManager
        {
            private readonly string key, value;
            public FixedStrings(string key, string value) { this.key = key; this.value = value; }
            public override string GetString(string name) => name == key ? value : null;
        }

        private class TextModel : StudioAppModel<string>
        {
            public TextModel() : base(() => "empty") { }
            public override void ClearSerializableData() { Document.Val = "empty"; }
            public override bool SetSerializableData(object data) { Document.Val = (string)data; return true; }
            public override object GetSerializableData() { return Document.Val; }
        }

        [Fact]
        public void ModelHistoryMarksModifiedAndUndoes()
        {
            var model = new TextModel();
            Assert.False(((IRef<bool>)model.IsModified).Val);
            model.Document.Val = "edited";
            History.CommitActiveHistory();
            Assert.True(((IRef<bool>)model.IsModified).Val);
            History.UndoActiveHistory();
            Assert.Equal("empty", model.Document.Val);
            History.RedoActiveHistory();
            Assert.Equal("edited", model.Document.Val);
            model.Clear();
            Assert.False(((IRef<bool>)model.IsModified).Val);
            Assert.Equal("empty", model.Document.Val);
            Assert.False(History.ActiveHistory.CanUndo);
        }

        [Fact]
        public void ModelSavesAndOpensItsDocument()
        {
            var model = new ArrayModel();
            var path = Path.GetTempFileName();
            model.Document.Val = new object[] { new object[0], null };
            History.CommitActiveHistory();
            FSharpAsync.RunSynchronously(model.Save(path), null, null);
            Assert.False(((IRef<bool>)model.IsModified).Val);
            Assert.Equal(path, ((IRef<FSharpOption<string>>)model.SavePath).Val.Value);

            model.Clear();
            Assert.True(FSharpAsync.RunSynchronously(model.Open(path), null, null));
            Assert.Equal(2, model.Document.Val.Length);
            Assert.Empty((object[])model.Document.Val[0]);
            Assert.Equal(path, ((IRef<FSharpOption<string>>)model.SavePath).Val.Value);
            // A file that cannot be read leaves the model as it is.
            Assert.False(FSharpAsync.RunSynchronously(model.Open(path + ".missing"), null, null));
            Assert.Equal(2, model.Document.Val.Length);
            File.Delete(path);
        }

        [Fact]
        public void ResourceStringsComeFromTheFirstSourceThatHasThem()
        {
            ResourceManagers.Add(new FixedStrings("part004.open", ""));
            ResourceManagers.Add(new FixedStrings("part004.open", "Open file"));
            ResourceManagers.Add(new FixedStrings("part004.open", "later"));
            // An empty string counts as missing; a key no source has stands for itself.
            Assert.Equal("Open file", ResourceManagers.GetString("part004.open"));
            Assert.Equal("part004.none", ResourceManagers.GetString("part004.none"));
        }
    }
}
