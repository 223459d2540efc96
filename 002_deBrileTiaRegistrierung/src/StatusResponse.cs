using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace de.BrileTia.Registrierung
{
    /// <summary>
    /// Result of a registration check: the status, and from the server's "registration" reply
    /// ({"status": code or name, "deviceid": number|null, "modules": [names]}) the device ID and the
    /// licensed modules.
    /// </summary>
    public class StatusResponse
    {
        public Status Status { get; private set; }

        public long? DeviceID { get; private set; }

        public IReadOnlyCollection<string> Modules { get; private set; }

        public Exception Exception { get; private set; }

        /// <summary>
        /// The form that was checked.
        /// </summary>
        public IRegForm SettingsDir { get; set; }

        public static StatusResponse FromStatus(Status status)
        {
            return new StatusResponse { Status = status };
        }

        public static StatusResponse FromException(Status status, Exception exception)
        {
            return new StatusResponse { Status = status, Exception = exception };
        }

        public static StatusResponse FromJToken(JToken data)
        {
            return new StatusResponse
            {
                Status = data["status"].ToObject<Status>(),
                DeviceID = data.Value<long?>("deviceid"),
                Modules = data["modules"]?.ToObject<List<string>>()
            };
        }

        public override string ToString()
        {
            return Status + (Exception == null ? "" : ": " + Exception.Message);
        }
    }
}
