using Capture.Core.Data.Access;
using Capture.Core.Data.Contracts;

namespace Capture.Core.Data
{
    /// <summary>
    /// An instruction for one worker or service ("refreshworkerconfig", "stopwork" ...), kept in the core database.
    /// </summary>
    public class SystemDirective : ISystemDirective
    {
        /// <summary>
        /// Set when the directive is read; SystemDirectiveLogic.Set sends this ID to find the row
        /// to update.
        /// </summary>
        public int ID { get; set; }
        public string Target { get; set; }
        public string Action { get; set; }
        public string Parameters { get; set; }
        public string Status { get; set; }
        /// <summary>
        /// Lets Get filter a module's directives by whether they have been received.
        /// </summary>
        public bool Received { get; set; }
        public string Message { get; set; }

        /// <summary>Database the directive was read from.</summary>
        public ManagementDB ManagementDb { get; set; }
    }
}
