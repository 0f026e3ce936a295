/*
 * Holds one staff role as public fields: its name, its description, the permission group it points
 * to by PowerId, and its company. Any field may be null.
 */
using System;
using System.Xml.Serialization;

namespace LiveChat.Entities
{
    /// <summary>
    /// 角色实体
    /// </summary>
    [Serializable]
    public class RoleEntity
    {
        /// <summary>
        /// 角色Id
        /// </summary>
        public long? RoleId;

        /// <summary>
        /// 角色名称
        /// </summary>
        public string RoleName;

        /// <summary>
        /// 角色描述
        /// </summary>
        public string RoleDescription;

        /// <summary>
        /// 权限组Id
        /// </summary>
        public long? PowerId;

        /// <summary>
        /// 公司Id
        /// </summary>
        public int? CompanyId;

        /// <summary>
        /// The roleId parameter is an int? that widens into the long? field, so a null stays null.
        /// Ids beyond int range must be set on the field directly.
        /// </summary>
        public RoleEntity(int? roleId, string roleName, string roleDescription, long? powerId, int? companyId)
        {
            RoleId = roleId;
            RoleName = roleName;
            RoleDescription = roleDescription;
            PowerId = powerId;
            CompanyId = companyId;
        }

        public RoleEntity() { }
    }
}
