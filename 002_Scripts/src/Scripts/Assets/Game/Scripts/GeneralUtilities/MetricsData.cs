/*
 * Serializable play-time metrics: chapter name pairs, special objectives paired with a completion
 * flag, and session and chapter timestamps.
 */
using System.Collections.Generic;

public class MetricsData {
    
    public MetricData mData;

    public struct MetricData
    {
        public List<KeyValuePair<string, string>> Chapters;
        public List<KeyValuePair<bool, string>> SpecialObjectives;

        public float PlayTime;
        public float StartPlayTime;
        public float StopPlayTime;
        public float ChapterStartTime;
        public float ChapterEndTime;

    }
}
