/*
 * Describes one permission group by id, name and description. Each property is a plain
 * pass-through to a private field, with no checks.
 */
using System;

namespace LiveChat.Entities
{
    [Serializable]
    public class PowerEntity
    {
        private long? powerId;

        /// <summary>
        /// 权限组Id
        /// </summary>
        public long? PowerId
        {
            get { return powerId; }
            set { powerId = value; }
        }

        private string powerName;

        /// <summary>
        /// 权限组名
        /// </summary>
        public string PowerName
        {
            get { return powerName; }
            set { powerName = value; }
        }

        private string powerDescription;

        /// <summary>
        /// 权限描述
        /// </summary>
        public string PowerDescription
        {
            get { return powerDescription; }
            set { powerDescription = value; }
        }

        /// <summary>
        /// Leaves the id, name and description null until they are set.
        /// </summary>
        public PowerEntity() { }

        /// <summary>
        /// Writes the backing fields directly. The setters hold no logic, so this has the same
        /// effect as setting the three properties.
        /// </summary>
        public PowerEntity(long? powerId, string powerName, string powerDescription)
        {
            this.powerId = powerId;
            this.powerName = powerName;
            this.powerDescription = powerDescription;
        }
    }
}
