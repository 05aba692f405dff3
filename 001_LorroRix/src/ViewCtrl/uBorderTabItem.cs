namespace LorroRix.ViewCtrl
{
    /// <summary>
    /// A tab of a choice between two, e.g. solar or lunar year: a chip that the window checks.
    /// </summary>
    public class uBorderTabItem : OtherPro.ViewCtr.uBorderTextBlock
    {
    }
}
