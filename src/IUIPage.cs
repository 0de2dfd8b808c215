/*
 * Contract a page implements to handle navigation, entry and clipboard copying.
 */
namespace FWUUI
{
    internal interface IUIPage
    {
    	bool AboutToLeave(int dir);
        void JustEntered();
        void CopyToClipboard();
        object NextPage { get; set;}
    }
}
