/*
 * Defines small view models for dialog inputs. Each adds one reactive value to the caption handled
 * by VmInput: text, integer, floating point, check state, or a choice among candidate strings. The
 * values start as empty text, 0, 0.0, false and index 0. Only the text input takes an initial
 * value from its constructor.
 */
using System;

namespace MoNo.Studio
{
    /// テキスト入力 View Model
    [Serializable]
    public class VmTextInput : VmInput
    {
        internal Reactive<string> text = new Reactive<string>("");

        public VmTextInput(string caption, string init)
            : base(caption)
        {
            // Field initializers run before this constructor body, so the reactive already exists
            // here and its initial empty string is replaced by init.
            text.Val = init;
        }

        public Reactive<string> Text
        {
            get { return text; }
        }
    }


    /// 数値入力 View Model
    [Serializable]
    public class VmIntInput : VmInput
    {
        public VmIntInput(string caption)
            : base(caption)
        {
        }

        internal Reactive<int> intValue = new Reactive<int>(0);

        public Reactive<int> Int
        {
            get { return intValue; }
        }
    }


    /// 実数入力 View Model
    [Serializable]
    public class VmFloatInput : VmInput
    {
        public VmFloatInput(string caption)
            : base(caption)
        {
        }

        internal Reactive<double> floatValue = new Reactive<double>(0.0);

        public Reactive<double> Float
        {
            get { return floatValue; }
        }
    }


    /// 真・偽入力
    [Serializable]
    public class VmCheckInput : VmInput
    {
        public VmCheckInput(string caption)
            : base(caption)
        {
        }

        internal Reactive<bool> checkedValue = new Reactive<bool>(false);

        public Reactive<bool> Checked
        {
            get { return checkedValue; }
        }
    }


    /// 候補の中から一つ選択する入力
    [Serializable]
    public class VmChoiceInput : VmInput
    {
        public VmChoiceInput(string caption)
            : base(caption)
        {
        }

        internal string[] candidates = new string[0];
        /// <summary>
        /// Holds an index into Candidates. With the default empty array, index 0 points at no
        /// candidate, and replacing Candidates does not change the stored index.
        /// </summary>
        internal Reactive<int> choiceValue = new Reactive<int>(0);

        public Reactive<int> Choice
        {
            get { return choiceValue; }
        }

        public string[] Candidates
        {
            get { return candidates; }
            set { candidates = value; }
        }
    }
}
