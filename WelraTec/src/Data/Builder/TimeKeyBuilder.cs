/*
 * Builds string keys from the current local time, formatted with TimeFormat, followed by a
 * zero-padded random suffix. The default constructor uses a millisecond-precision stamp and
 * SeedCount 10000.
 */
using System;
using WelraTec.SystemExtensions;

namespace WelraTec.Data.Builder
{
    /// <summary>
    /// 使用时间戳和随机数缀填充来生成字符串
    /// </summary>
    public class TimeKeyBuilder : KeyBuilder
    {
        /// <summary>
        /// 时间戳的格式化形式
        /// </summary>
        public string TimeFormat
        {
            get;
            private set;
        }

        /// <summary>
        /// 生成随机数种子数
        /// </summary>
        public int SeedCount { get; private set; }

        /// <summary>
        /// 使用时间戳和随机数缀填充来生成字符串(时间戳格式：yyyyMMddHHmmssfff,使用10000随机因子)
        /// </summary>
        public TimeKeyBuilder()
        {
            this.TimeFormat = "yyyyMMddHHmmssfff";
            this.SeedCount = 10000;
        }
        /// <summary>
        /// 使用时间戳和随机数缀填充来生成字符串
        /// </summary>
        /// <param name="timeFormat">时间戳的格式化形式</param>
        /// <param name="sendCount">生成随机数种子数</param>
        public TimeKeyBuilder(string timeFormat, int sendCount)
        {
            // A SeedCount below 1 would make Next(1, SeedCount) throw, since its upper bound would
            // be below 1.
            if (sendCount < 1)
            {
                throw new System.ArgumentException("sendCount不能小于1");
            }
            this.TimeFormat = timeFormat;
            this.SeedCount = sendCount;
        }

        /// <summary>
        /// 创建关键字
        /// </summary>
        /// <returns>关键字</returns>
        public virtual string CreateKey()
        {
            var nowString = DateTime.Now.ToString(this.TimeFormat);
            // Seeding from a fresh Guid hash keeps Random instances created within the same tick
            // from sharing a seed.
            var r = new Random(Guid.NewGuid().GetHashCode());
            // Next(1, SeedCount) gives a value from 1 to SeedCount-1, which is left-padded with
            // zeros to one less than SeedCount.GetDigit().
            var suffixString = r.Next(1, this.SeedCount).ToString().PadLeft(this.SeedCount.GetDigit() - 1, '0');
            return nowString + suffixString;
        }
    }
}
