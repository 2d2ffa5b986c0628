using CalveLix.Shared.Data.Base;
using System;

namespace CalveLix.Shared.Models.Manager
{
    /// <summary>
    /// Notification tokens.
    /// </summary>
    public class App_NotificationToken
    {
        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The identifier.</value>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>The token.</value>
        public string Token { get; set; }

        /// <summary>
        /// Gets or sets the created datetime.
        /// </summary>
        /// <value>The created datetime.</value>
        public DateTime CreatedDatetime { get; set; }

        /// <summary>
        /// Gets or sets the device os.
        /// </summary>
        /// <value>The device os.</value>
        public string DeviceOs { get; set; }

        /// <summary>
        /// Gets or sets the device version.
        /// </summary>
        /// <value>The Device Version.</value>
        public string DeviceVersion { get; set; }

        /// <summary>
        /// Gets or sets the name of the device.
        /// </summary>
        /// <value>The name of the device.</value>
        public string DeviceName { get; set; }
    }
}
