/*
 * Concrete form of LogViaFTPStruct whose constructor copies the upload flag, FTP location, user
 * name and password into the inherited properties as given, unchecked.
 */
using Fenvalor.Application.RWAdmin.Common;

namespace Fenvalor.Application.RWAdmin.Common
{
	public class LogViaFTPValues : LogViaFTPStruct
	{
		public LogViaFTPValues(bool pbisuploadLogEnabled_logUpload, string pftpLocation_logUpload, string pftpUserName_logUpload, string pftpPassword_logUpload){
			bisuploadLogEnabled_logUpload = pbisuploadLogEnabled_logUpload;
			ftpLocation_logUpload = pftpLocation_logUpload;
			ftpUserName_logUpload = pftpUserName_logUpload;
			ftpPassword_logUpload = pftpPassword_logUpload;
		}
	}
}
