/*
 * Reports database statistics about images, projects and item outputs as read-only properties.
 * Each getter builds its own Entity Framework context from the shared connection string, runs one
 * or two count queries, and disposes the context before returning. Every getter that queries,
 * except NbProcessedNonRAW, runs its whole query under one static lock, so those queries run one
 * at a time. Any exception is caught and logged with its message only, and the getter then returns
 * -1. A negative value therefore means the statistic could not be read, not that it was counted.
 */
using PelveNex.Logger.Aspects;
using PelveNex.Logger.Extension;
using System;
using System.Data.Entity;
using System.Linq;
using LandeZa.OpticsPro.Database;
using LandeZa.OpticsPro.Database.EF;

namespace LandeZa.OpticsPro.Statistic.Collector
{
    internal class DBStatsCollector
    {
        /// <summary>
        /// Because this lock is static, it is shared by every DBStatsCollector instance, not just
        /// by getters on the same object.
        /// </summary>
        private static readonly object locker = new object();
        [LogTiming]
        public int NbRAWImages
        {
            get
            {
                // Starts at -1 and stays there if building the context or running the query
                // throws, since the catch block below never assigns it.
                var result = -1;
                try
                {
                    lock (locker)
                    {
                        using (var dbContext = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
                        {
                            // This counts Metadatas rows flagged IsRaw, not items, so the total
                            // tracks metadata records rather than distinct images.
                            result = dbContext.Metadatas.Count(s => s.IsRaw);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Only ex.Message is logged, so the stack trace and any inner exception are
                    // not recorded.
                    Log.Helper.WsStatistics().Error("Error in DBStatsCollector.NbRAWImages: {0}", ex.Message);
                }

                return result;
            }
        }

        [LogTiming]
        public int NbProcessedRAW
        {
            get
            {
                var result = -1;
                try
                {
                    lock (locker)
                    {
                        using (var dbContext = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
                        {
                            // Goes from each output item to its input item's source and keeps only
                            // single sources. It counts a source when all of its metadata are raw.
                            // The count is taken per output item, so two outputs from one source
                            // count twice. All() is true on an empty collection, so a source with
                            // no metadata also counts here. For example, a source with metadata
                            // [raw, raw] counts, while [raw, non-raw] does not.
                            result = dbContext.Items
                                .OfType<EFDOPOutputItem>()
                                .Select(x => x.StoreInputItem)
                                .Select(x => x.StoreSource)
                                .OfType<EFDOPSingleSource>()
                                .Count(x => x.StoreMetadatas.All(m => m.IsRaw));
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.WsStatistics().Error("Error in DBStatsCollector.NbProcessedRAW: {0}", ex.Message);
                }

                return result;
            }
        }

        [LogTiming]
        public int NbProcessedNonRAW
        {
            get
            {
                var result = -1;
                try
                {
                    using (var dbContext = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
                    {
                        // Mirrors NbProcessedRAW but needs every metadata row to be non-raw. A
                        // source with mixed metadata fits neither property. One with no metadata
                        // fits both, because All() is true on an empty set.
                        result = dbContext.Items
                                .OfType<EFDOPOutputItem>()
                                .Select(x => x.StoreInputItem)
                                .Select(x => x.StoreSource)
                                .OfType<EFDOPSingleSource>()
                                .Count(x => x.StoreMetadatas.All(m => m.IsRaw == false));
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.WsStatistics().Error("Error in DBStatsCollector.NbProcessedNonRAW: {0}", ex.Message);
                }

                return result;
            }
        }

        [LogTiming]
        public int NbNonRAWImages
        {
            get
            {
                var result = -1;
                try
                {
                    lock (locker)
                    {
                        using (var dbContext = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
                        {
                            // This is the complement of NbRAWImages within Metadatas. When both
                            // queries succeed, the two results add up to the total number of
                            // metadata rows.
                            result = dbContext.Metadatas.Count(s => !s.IsRaw);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.WsStatistics().Error("Error in DBStatsCollector.NbNonRAWImages: {0}", ex.Message);
                }

                return result;
            }
        }

        [LogTiming]
        public int NbProjects
        {
            get
            {
                var result = -1;
                try
                {
                    lock (locker)
                    {
                        using (var dbContext = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
                        {
                            // This counts every Projects row with no filter.
                            result = dbContext.Projects.Count();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.WsStatistics().Error("Error in DBStatsCollector.NbProjects: {0}", ex.Message);
                }

                return result;
            }
        }

        [LogTiming]
        public int NbStacks
        {
            get
            {
                // Returns the constant 0 without touching the database. There is no lock and no
                // try, so it never yields -1.
                return 0;
            }
        }

        [LogTiming]
        public float NbImagesPerProject
        {
            get
            {
                float result = -1;
                try
                {
                    lock (locker)
                    {
                        using (var dbContext = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
                        {
                            // The count is held as a float so the division below is
                            // floating-point. For example, 10 project items over 3 projects gives
                            // about 3.33 rather than 3.
                            float nbProjects = dbContext.Projects.Count();
                            if (nbProjects > 0)
                            {
                                float nbProjectsItems = dbContext.ProjectsItems.Count();
                                result = nbProjectsItems / nbProjects;
                            }
                            else
                            {
                                // With zero projects the result is 0, not -1, which avoids
                                // dividing by zero.
                                result = 0;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.WsStatistics().Error("Error in DBStatsCollector.NbImagesPerProject: {0}", ex.Message);
                }

                return result;
            }
        }

        [LogTiming]
        public int NbVirtualCopies
        {
            get
            {
                var result = -1;
                try
                {
                    lock (locker)
                    {
                        using (var dbContext = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
                        {
                            // nbExportImages counts only EFDOPInputItem rows. The next query
                            // instead groups every item, of any type, by SourceId. For example, 5
                            // input items drawn from 3 distinct sources, with no other items,
                            // gives 5 - 3 = 2.
                            int nbExportImages = dbContext.Items.Count(item => item is EFDOPInputItem);
                            if (nbExportImages > 0)
                            {
                                int nbOriginalImages = dbContext.Items.GroupBy(item => item.SourceId).Count();
                                result = nbExportImages - nbOriginalImages;
                            }
                            else
                            {
                                // With no input items the getter skips the grouping query and
                                // reports 0.
                                result = 0;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.WsStatistics().Error("Error in DBStatsCollector.NbVirtualCopies: {0}", ex.Message);
                }

                return result;
            }
        }

        [LogTiming]
        public float NbOutputsPerImage
        {
            get
            {
                float result = -1;
                try
                {
                    lock (locker)
                    {
                        using (var dbContext = new OpticsProDBEntities(DOPDB.Instance.ConnectionStringSettings.ConnectionString))
                        {
                            var nbInputs = dbContext.Items.Count(item => item is EFDOPInputItem);
                            if (nbInputs > 0)
                            {
                                // Casting nbInputs to float prevents integer division. For
                                // example, 10 output items over 4 input items gives 2.5 rather
                                // than 2.
                                result = dbContext.Items.Count(item => item is EFDOPOutputItem) / (float)nbInputs;
                            }
                            else
                            {
                                // With no input items the ratio is reported as 0 rather than
                                // dividing by zero.
                                result = 0;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Helper.WsStatistics().Error("Error in DBStatsCollector.NbOutputsPerImage: {0}", ex.Message);
                }

                return result;
            }
        }   
    }
}
