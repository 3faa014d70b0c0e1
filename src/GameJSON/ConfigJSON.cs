/*
 * Response shapes that JsonFx fills from server JSON. Each BaseJSON subclass carries an ErrorCode,
 * which RespondChecker reads by casting. ConfigMapRecordVersionJSON does not derive from BaseJSON,
 * so it has no ErrorCode.
 */
using System.Collections.Generic;
using GameServices;
using JsonFx.Json;
using UnityEngine;

namespace GameJSON
{
    public class BaseJSON
    {
        /// <summary>
        /// RespondChecker passes a response on to its validator only when this is 0 or 1.
        /// </summary>
        public int ErrorCode;
    }

    public class ConfigMapRecordJSON:BaseJSON
    {
        public ConfigMapRecord configMapRecord;
    }

    public class ConfigVersionJSON:BaseJSON
    {
        public List<string> listMapRecordVersion;
    }
    public class ConfigMapRecordVersionJSON
    {
        public int id;
        public int version;
        public ConfigMapRecord mapRecord;
    }

    public class ConfigCommonJSON : BaseJSON
    {
        public List<ConfigCommon> listCommonConfig;
    }

    public class UpdateConfigBoardJson : BaseJSON
    {
        public int configBoardVersion;
    }

    public class ConfigCommon
    {
        public string Parameter { get; set; }
        public int Version { get; set; }
    }
}
