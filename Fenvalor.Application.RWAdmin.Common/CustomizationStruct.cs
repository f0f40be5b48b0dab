/*
 * Abstract holder of user-interface customization settings: three booleans next to a custom start
 * color, a logo file and a logo URL, all filled by the CustomizeValues constructor.
 */
namespace Fenvalor.Application.RWAdmin.Common
{
	/// <summary>
	/// Structure of GUI
	/// </summary>
	public abstract class CustomizationStruct
	{
		#region Public Variables
		public bool bColorNoChange
		{
			get;
			set;
		}

		public bool bCustom
		{
			get;
			set;
		}

		public string CustomStartColor
		{
			get;
			set;
		}

		public bool bLogoNoChange
		{
			get;
			set;
		}

		public string FPLogoFile
		{
			get;
			set;
		}

		public bool bURLNoChange
		{
			get;
			set;
		}

		public string WFPLogoURL
		{
			get;
			set;
		}

		#endregion
	}
}
