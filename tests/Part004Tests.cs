using System;
using System.IO;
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
    }
}
