/*
 * Fixed values shared by the view models. MySerThread compares replies against QuestionMark.
 */
namespace TellaRio.ViewModels
{
    /// <summary>
    /// Sammlung von Konstanten
    /// </summary>
    public class GuiConst
    {
        public const object EmptyObjekt = null;
        public const string QuestionMark = "?";
        public const string OkString = "<ok>";
        public const string ResultDisable = "0";
        public const string ResultEnable = "1";
        public const int ProgressBarMarge = 50;
    }
}
