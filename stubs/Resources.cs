// Stand-in for the host framework's resources (KI.ProgramEx.SystemFile, KI.ProgramEx.ResourceInfo)
// and the tool icon libraries (KiToolIcon*). Not their code: a two-language translator, a message
// box that writes to standard error so runs never block, and blank placeholder icons.
using System;
using System.Drawing;
using System.Globalization;

namespace KI.ProgramEx.SystemFile
{
    public class KTranslator
    {
        /// <summary>
        /// 按界面语言返回中文或英文
        /// </summary>
        public static string GetTranslatorWord(string chinese, string english)
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? chinese : english;
        }
    }
}

namespace KI.ProgramEx.ItemUI
{
    /// <summary>
    /// 界面代码中以SystemFile.KTranslator引用的翻译器
    /// </summary>
    public static class SystemFile
    {
        public class KTranslator : global::KI.ProgramEx.SystemFile.KTranslator
        {
        }
    }
}

namespace KI.ProgramEx.ResourceInfo.MsgBox
{
    public static class KMessageBox
    {
        public static void Show(string text)
        {
            Console.Error.WriteLine(text);
        }
    }
}

namespace KiToolIconBlue
{
    public static class KToolIconBlue
    {
        /// <summary>
        /// 空白占位图标
        /// </summary>
        public static object GetResourceImage(string name)
        {
            return new Bitmap(32, 32);
        }
    }
}

namespace KiToolIconWhite
{
    public static class KToolIconWhite
    {
        public static object GetResourceImage(string name)
        {
            return new Bitmap(32, 32);
        }
    }
}

namespace KiToolIconBack
{
    public static class KToolIconBack
    {
        public static object GetResourceImage(string name)
        {
            return new Bitmap(32, 32);
        }
    }
}
