/*
 * Builds a list of VideoCardInfo records, one per instance returned by
 * VideoController.GetInstances(), with each record holding the video processor, name, a
 * performance rank and adapter memory. GetVideoCardsInfo loops over the instances and calls one
 * private reader per field. Each reader catches its own exception, logs the message and stack
 * trace, and returns a fallback: "Unknown" for text and 0 for numbers. A failed property therefore
 * still leaves the card in the list. Errors from fetching or enumerating the collection are logged
 * by the outer handler instead.
 */
using System;
using System.Collections.Generic;
using PelveNex.SystemInfos.ROOT.CIMV2;
using PelveNex.Logger.Extension;

namespace LandeZa.OpticsPro.Statistic.Collector
{
    public sealed class VideoCardInfoCollector
    {
        /// <summary>
        /// Returns an empty list when the collection is null or has no items. If enumeration throws
        /// midway, the cards already added are kept and returned.
        /// </summary>
        public static List<VideoCardInfo> GetVideoCardsInfo()
        {            
            List<VideoCardInfo> videoCards = new List<VideoCardInfo>();

            try
            {
                VideoController.VideoControllerCollection videoCardsCollection = VideoController.GetInstances();
                if (videoCardsCollection != null && videoCardsCollection.Count > 0)
                {
                    foreach (VideoController videoCard in videoCardsCollection)
                    {
                        VideoCardInfo videoCardInfo = new VideoCardInfo();

                        videoCardInfo.processor = GetVideoCardProcessor(videoCard);
                        videoCardInfo.name = GetVideoCardName(videoCard);
                        videoCardInfo.performanceRank = GetVideoCardPerfRank(videoCard);
                        videoCardInfo.videoRAM = GetVideoCardMemory(videoCard);

                        videoCards.Add(videoCardInfo);
                    }
                }
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector stack trace : {0}", e.StackTrace);
            }

            return videoCards;
        }

        private static string GetVideoCardProcessor(VideoController videoCard)
        {
            try
            {
                return videoCard.VideoProcessor;
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector stack trace : {0}", e.StackTrace);
                // Uses the same "Unknown" fallback as GetVideoCardName, so a failed read of either
                // field looks the same in the result.
                return "Unknown";
            }

        }

        private static string GetVideoCardName(VideoController videoCard)
        {
            try
            {
                return videoCard.Name;
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector stack trace : {0}", e.StackTrace);
                return "Unknown";
            }

        }

        private static int GetVideoCardPerfRank(VideoController videoCard)
        {
            try
            {
                return 0;
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector stack trace : {0}", e.StackTrace);
                return 0;
            }

        }

        private static uint GetVideoCardMemory(VideoController videoCard)
        {
            try
            {
                // This is integer division by 1,048,576 (1024 * 1024). An AdapterRAM of
                // 2,147,483,648 gives 2048, and any remainder is dropped, so 1,500,000 gives 1.
                return videoCard.AdapterRAM / (1024 * 1024);
            }
            catch (Exception e)
            {
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector exception : {0}", e.Message);
                Log.Helper.SystemInfos().Error("VideoCardInfoCollector stack trace : {0}", e.StackTrace);
                // Falls back to 0, the same result as any AdapterRAM below 1,048,576.
                return 0;
            }

        }
    }
}
