namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// Customization values.
	/// Parameters:
	/// - booleans for color, logo, and URL,
	/// - new color code,
	/// - logo file,
	/// - logo URL
	/// </summary>
	/// 
	public class CustomizeValues : CustomizationStruct
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomizeValues"/> class.
		/// </summary>
		public CustomizeValues(bool pbColorNoChange, bool pbCustom, string pCustomStartColor,
			bool pbLogoNoChange, string pFPLogoFile, bool pbURLNoChange, string pWFPLogoURL)
		{
			// The arguments are stored in the order given, with no check that the flags and values
			// agree.
			bColorNoChange = pbColorNoChange;
			bCustom = pbCustom;
			CustomStartColor = pCustomStartColor;
			bLogoNoChange = pbLogoNoChange;
			FPLogoFile = pFPLogoFile;
			bURLNoChange = pbURLNoChange;
			WFPLogoURL = pWFPLogoURL;
		}
	}
}
