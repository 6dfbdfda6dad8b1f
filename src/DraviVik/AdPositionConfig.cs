/*
 * Serializable ad placement settings: an AdPositionConfig switches a placement on or off, sets its
 * style, load mode and display interval, and lists AdKeyConfig entries that give a network number,
 * key, priority, weight and key style.
 */
using System;

namespace DraviVik {
    [Serializable]
    public class AdPositionConfig {

        /// <summary>
        /// 是否开启这个广告，0是关闭，1是开启
        /// </summary>
        public int enable;

        /// <summary>
        /// 0表示不随机，1，表示随机GC顺序
        /// </summary>
        public int style;

        /// <summary>
        /// 加载模式0是时间加载，1是事件加载
        /// </summary>
        public int load_type;

        /// <summary>
        /// 广告展示的间隔
        /// </summary>
        public int display_interval;

        /// <summary>
        /// 广告配置的列表
        /// </summary>
        public AdKeyConfig[] ads;
    }

    [Serializable]
    public class AdKeyConfig {

        /// <summary>
        /// weight and key_style stay 0 when an entry is built through this constructor.
        /// </summary>
        public AdKeyConfig(int network, string key, int priority) {
            ad_network = network;
            this.key = key;
            this.priority = priority;
        }

        public int ad_network;

        public string key;

        public int priority;

        public int weight;

        public int key_style;

        /// <summary>
        /// Both checks compare ad_network with ADNetworkType cast to int, so stored numbers must
        /// follow that enum's numbering.
        /// </summary>
        public bool IsFaceBook() {
            return ad_network == (int)ADNetworkType.AudienceNetwork;
        }

        public bool IsAdmob() {
            return ad_network == (int)ADNetworkType.Admob;
        }
    }
}
