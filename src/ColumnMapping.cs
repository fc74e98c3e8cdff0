using System.Collections.Generic;
using System.Xml.Serialization;

namespace BraraVik
{
    /// <summary>
    /// 字段映射对象
    /// </summary>
    public class ColumnMapping
    {

        /// <summary>
        /// Describes how one column maps to a property.
        /// </summary>
        public string ColumnName { get; set; }

        public string DisplayName { get; set; }

        public bool Required { get; set; }

        /// <summary>
        /// 保存的对象类型
        /// <para>C#类型关键词（只支持数字）</para>
        /// string
        /// sbyte
        /// byte
        /// short
        /// ushort
        /// int
        /// uint
        /// long
        /// ulong
        /// decimal
        /// double
        /// float
        /// </summary>
        public string TypeName { get; set; }

        [XmlIgnore]
        public string MappingKey
        {
            get;
            set;
        }

        /// <summary>
        /// 模糊匹配列表
        /// </summary>
        public List<string> FuzzyMatchList
        {
            get;
            set;
        }

        public bool IsPrimaryKey { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public object DefaultValue { get; set; }

        public ColumnMapping()
        {
        }
    }
}
