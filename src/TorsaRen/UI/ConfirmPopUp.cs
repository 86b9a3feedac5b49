/*
 * SGUIElement subclass adding no members; behaviour comes entirely from SGUIElement.
 */
namespace TorsaRen.UI
{
	public class ConfirmPopUp : SGUIElement
	{
	}
}
