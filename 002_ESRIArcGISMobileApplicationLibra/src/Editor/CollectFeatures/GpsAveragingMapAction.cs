/*
 * Map action that builds a geometry from averaged GPS fixes, started and finished with the Return
 * key. The constructor reads the layer's averaging settings and quality filter and wraps the GPS
 * connection in a GpsAveragingTool. The tool's quality and position events become status ids on
 * this action, so map listeners can follow progress. One Return press starts averaging. A second
 * press stops it, cancels it when no good fix arrived, or asks the user what to do when fewer than
 * the minimum were averaged. Dispose unhooks the tool before disposing it.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

using ESRI.ArcGIS.Mobile;
using ESRI.ArcGIS.Mobile.Geometries;
using ESRI.ArcGIS.Mobile.MobileServices;
using ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor;
using ESRI.ArcGIS.Mobile.MapActions;

namespace ESRI.ArcGIS.Mobile.ApplicationLibrary.Editor.CollectFeatures
{
    class GpsAveragingMapAction : MapAction
    {
        /// <summary>
        /// Status ids passed to OnStatusChanged; listeners compare them with the StatusId of the
        /// event.
        /// </summary>
        public const int StartedAveraging = 1100;
        public const int StoppedAveraging = 1101;
        public const int CancelledAveraging = 1102;
        public const int GoodPositionAcquired = 1103;
        public const int InvalidPositionIgnored = 1104;
        public const int GpsQualityChanged = 1105;

        /// <summary>
        /// Set by key down and cleared after every key up, so a Return key-up is acted on only when
        /// its key down also reached this action.
        /// </summary>
        private bool m_mapKeyDown;
        private GpsAveragingSettings m_gpsAveragingSettings;
        private GpsQualityFilter m_gpsQualityFilter;
        private GpsAveragingTool m_gpsAveragingTool;

        public GpsAveragingMapAction(FeatureLayer featureLayer, IGeometryConstruction geometryConstruction)
        {
            if (geometryConstruction == null)
            {
                throw new ArgumentNullException("geometryConstruction");
            }

            if (featureLayer == null)
            {
                throw new ArgumentNullException("featureLayer");
            }

            // Settings and filter are looked up by the layer's name and held for the life of the
            // action.
            FeatureLayerInfo featureLayerInfo = ProjectManager.Project.MobileServiceInfo.FeatureLayerInfoCollection[featureLayer.Name];

            m_gpsAveragingSettings = featureLayerInfo.CurrentGpsAveragingSettings;
            m_gpsQualityFilter = featureLayerInfo.CurrentGpsQualityFilter;

            m_gpsAveragingTool = new GpsAveragingTool(m_gpsQualityFilter, ApplicationManager.Gps.Connection, geometryConstruction, ProjectManager.Project.MobileService.SpatialReference);
            m_gpsAveragingTool.GpsQualityChanged += new EventHandler(GpsAveragingToolGpsQualityChanged);
            m_gpsAveragingTool.GoodPositionAcquired += new EventHandler(GpsAveragingToolGoodPositionAcquired);
            m_gpsAveragingTool.InvalidPositionIgnored += new EventHandler(GpsAveragingToolInvalidPositionIgnored);
        }

        private void GpsAveragingToolInvalidPositionIgnored(object sender, EventArgs e)
        {
            OnStatusChanged(InvalidPositionIgnored);
        }

        private void GpsAveragingToolGoodPositionAcquired(object sender, EventArgs e)
        {
            OnStatusChanged(GoodPositionAcquired);
        }

        private void GpsAveragingToolGpsQualityChanged(object sender, EventArgs e)
        {
            // Quality changes are reported only while the action is active, whereas good and
            // invalid position events are relayed at any time.
            if (this.Active)
            {
                OnStatusChanged(GpsQualityChanged);
            }
        }

        /// <summary>
        /// These counters and the quality state are read from the tool on each access rather than
        /// stored here.
        /// </summary>
        public int GoodPositionsAcquired
        {
            get
            {
                return m_gpsAveragingTool.GoodPositionsAcquired;
            }
        }

        public int InvalidPositionsIgnored
        {
            get
            {
                return m_gpsAveragingTool.InvalidPositionsIgnored;
            }
        }

        public bool IsGpsQualityAcceptable
        {
            get
            {
                return m_gpsAveragingTool.IsGpsQualityAcceptable;
            }
        }

        /// <summary>
        /// Threshold from the layer's averaging settings; finishing below it prompts the user.
        /// </summary>
        public int MinimumPositions
        {
            get
            {
                return m_gpsAveragingSettings.MinimumPositions;
            }
        }

        protected override void OnActiveChanging(bool active)
        {
            if (active)
            {
                // The tool is asked to check GPS quality only when the action is being activated,
                // not when it is deactivated.
                m_gpsAveragingTool.CheckQuality();
            }

            base.OnActiveChanging(active);
        }

        protected override void OnMapKeyUp(KeyEventArgs e)
        {
            try
            {
                if (m_mapKeyDown && e.KeyCode == Keys.Return)
                {
                    // If the tool is not constructing, this press starts a new run (see the else
                    // branch); if it is constructing, this press ends the run.
                    if (m_gpsAveragingTool.IsConstructing)
                    {
                        if (m_gpsAveragingTool.GoodPositionsAcquired == 0)
                        {
                            //We didn't even acquire any good positions, so just cancel AGPS and don't even bother asking the user.
                            CancelAveraging();
                        }
                        else
                        {
                            // Example: with MinimumPositions 10 and 4 good positions, averaging is
                            // paused and a dialog titled with 4 and 10 is shown; with 10 or more
                            // positions it stops straight away.
                            if (GoodPositionsAcquired < m_gpsAveragingSettings.MinimumPositions)
                            {
                                // Paused rather than stopped, so the resume choice can carry on
                                // with the positions already averaged.
                                PauseAveraging();

                                using (ListViewDialog dialog = new ListViewDialog(ProjectManager.Project.MapPage))
                                {
                                    EsriListViewItem finishAnywayAndContinueListItem = new EsriListViewItem(Properties.Resources.ResumeAveraging);
                                    finishAnywayAndContinueListItem.SecondaryStrings.Add(Properties.Resources.ContinueAndUseAveragedPositions);
                                    dialog.Items.Add(finishAnywayAndContinueListItem);

                                    EsriListViewItem finishAnywayListItem = new EsriListViewItem(Properties.Resources.AcceptPositionsAveraged);
                                    finishAnywayListItem.SecondaryStrings.Add(String.Format(CultureInfo.CurrentUICulture.NumberFormat, Properties.Resources.FinishUsingCurrentPositionsFormatString, GoodPositionsAcquired, MinimumPositions));
                                    dialog.Items.Add(finishAnywayListItem);

                                    EsriListViewItem cancelListItem = new EsriListViewItem(Properties.Resources.CancelAveraging);
                                    cancelListItem.SecondaryStrings.Add(Properties.Resources.CancelAndClearAveragedPositions);
                                    dialog.Items.Add(cancelListItem);

                                    dialog.Title = String.Format(CultureInfo.CurrentUICulture.NumberFormat, Properties.Resources.OnlyAveragedFormatString, GoodPositionsAcquired, MinimumPositions);
                                    dialog.HideSoftKeyMenu();

                                    // SelectedItem is read right after the dialog returns; if none
                                    // of the three items is selected, no branch runs and the tool
                                    // stays paused.
                                    dialog.ActivateModuleDialog();

                                    if (dialog.SelectedItem == finishAnywayAndContinueListItem)
                                    {
                                        StartAveraging();
                                    }
                                    else if (dialog.SelectedItem == finishAnywayListItem)
                                    {
                                        StopAveraging();
                                    }
                                    else if (dialog.SelectedItem == cancelListItem)
                                    {
                                        CancelAveraging();
                                    }
                                }
                            }
                            else
                            {
                                StopAveraging();
                            }
                        }
                    }
                    else
                    {
                        StartAveraging();
                    }
                    
                }
            }
            finally
            {
                // Runs even if a dialog or tool call throws, so the key state is reset and the
                // base class still sees the key up.
                m_mapKeyDown = false;
                base.OnMapKeyUp(e);
            }
        }

        protected override void OnMapKeyDown(KeyEventArgs e)
        {
            m_mapKeyDown = true;
            base.OnMapKeyDown(e);
        }

        /// <summary>
        /// Pause raises no status, unlike start, stop and cancel.
        /// </summary>
        private void PauseAveraging()
        {
            m_gpsAveragingTool.Pause();
        }

        /// <summary>
        /// Each of these calls the tool first and then raises the matching status.
        /// </summary>
        private void StartAveraging()
        {
            m_gpsAveragingTool.Start();
            OnStatusChanged(StartedAveraging);
        }
        
        private void StopAveraging()
        {
            m_gpsAveragingTool.Stop();
            OnStatusChanged(StoppedAveraging);
        }

        private void CancelAveraging()
        {
            m_gpsAveragingTool.Cancel();
            OnStatusChanged(CancelledAveraging);
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                // Handlers are removed first so the tool no longer holds delegates to this action
                // once it is disposed.
                m_gpsAveragingTool.GpsQualityChanged -= new EventHandler(GpsAveragingToolGpsQualityChanged);
                m_gpsAveragingTool.GoodPositionAcquired -= new EventHandler(GpsAveragingToolGoodPositionAcquired);
                m_gpsAveragingTool.InvalidPositionIgnored -= new EventHandler(GpsAveragingToolInvalidPositionIgnored);
                
                m_gpsAveragingTool.Dispose();

            }
            finally
            {
                // Runs even if unhooking or disposing the tool throws.
                base.Dispose(disposing);
            }
        }
    }
}
