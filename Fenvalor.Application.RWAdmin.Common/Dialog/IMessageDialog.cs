/*
 * Contract for showing one message or a list, each returning a nullable result.
 */
using System.Collections.Generic;

namespace Fenvalor.Application.RWAdmin.Common.Dialog
{
    public interface IMessageDialog
    {
        bool? ShowMessage(string message);
        bool? ShowMessages(List<string> messages);
    }
}
