/*
 * Holds the result of one operation on a device: its IP, name, operation and a message.
 */
namespace Fenvalor.Application.RWAdmin.Modules.RWDevice.ViewModels
{
    public abstract class OpStatusStruct
    {
        public string IP { get; set; }
        public string Name { get; set; }
        public string Operation { get; set; }
        public string Message { get; set; }
    }

    public class OpStatus : OpStatusStruct
    {
        
        /// <summary>
        /// Copies the four arguments into the matching properties in order, without any checks.
        /// </summary>
        public OpStatus(string ip, string name, string op, string msg)
        {
            this.IP = ip;
            this.Name = name;
            this.Operation = op;
            this.Message = msg;
        }

    }
}
