// Stand-in for I2 Localization (I2.Loc): the inspector attribute that offers the terms in a popup.
// It does nothing here.
namespace I2.Loc
{
	public class TermsPopupAttribute : UnityEngine.PropertyAttribute
	{
	}
}
