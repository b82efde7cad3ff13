/*
 * Builds a read-only summary of the current project list when the control is constructed. It gets
 * the selection manager from the service locator and fills the name, the creation and modification
 * dates and the total item count. It then walks every item once, counting items per star rating
 * and per processing status. All figures are computed once, in the constructor, and written
 * straight into the text blocks. The preference read at the end only decides whether the star rows
 * are shown.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using LandeZa.OpticsPro.Interfaces;
using LandeZa.OpticsPro.Properties;
using PelveNex.Extensibility;


namespace LandeZa.OpticsPro.Controls
{
      using Services = PelveNex.Extensibility.Services;
      public partial class InfoBoxProjectContent : UserControl
    {


          public InfoBoxProjectContent()
          {
              InitializeComponent();

              // One counter per star rating, indexed by the item's Rating cast to int, so ratings
              // are expected to lie between 0 and 5.
              int[] sObjectByStar = { 0, 0, 0, 0, 0, 0 };

              int lComputedNumber = 0;
              int lRejectedNumber = 0;


              int leftToProcess = 0;
              int computableNumber = 0;
              int lErrorNumber = 0;

              IDopSelectionManager sel = Services.Helper.ServiceLocator().GetModule<IDopSelectionManager>();

              IDopList lCurrentList = sel.CurrentList;

              // With no current list, the name, date and total fields keep whatever the XAML gives
              // them, while every count below is shown as zero.
              if (lCurrentList != null)
              {

                  tbName.Text = lCurrentList.Name;
                  tbCreationDate.Text = lCurrentList.CreationDate.ToLongDateString() + " - " + lCurrentList.CreationDate.ToLongTimeString();
                  tbLastModifDate.Text = lCurrentList.ModificationDate.ToLongDateString() + " - " + lCurrentList.ModificationDate.ToLongTimeString();
                  tbImageCountTotal.Text = lCurrentList.Items.Count().ToString();

                  foreach (IDopItem lItem in lCurrentList.Items)
                  {
                      sObjectByStar[(int)lItem.Rating]++;

                      // Each item lands in at most one status branch: rejected, done, error, or
                      // otherwise waiting unless it is marked ShouldProcess.No.
                      if (lItem.ProcessingStatus == BatchStatus.CannotProcess)
                      {
                          lRejectedNumber++;

                      }
                      else if (lItem.ProcessingStatus == BatchStatus.ProcessDone)
                      {
                          lComputedNumber++;
                      }
                      else if (lItem.ProcessingStatus == BatchStatus.ProcessError)
                      {
                          lErrorNumber++;
                      }
                      else
                      {
                          // Items are cast to IDopInputItem here and below, so every item of the
                          // list must implement that interface.
                          if (((IDopInputItem)lItem).ShouldProcess != ShouldProcess.No) // Waiting
                          {
                              leftToProcess++;
                          }
                      }






                      // This test runs for every item whatever its status, so one item can be
                      // counted both here and in a status counter; an item marked No with status
                      // ProcessDone adds to both.
                      if (((IDopInputItem)lItem).ShouldProcess == ShouldProcess.No) //non computable .dat files
                      {
                          computableNumber++;
                      }
                  }
              }




              tbImageCountComputed.Text = lComputedNumber.ToString();
              tbImageCountWaiting.Text = leftToProcess.ToString();
              // The NotToCompute field shows the CannotProcess status count, while
              // tbImageCountNonComputable below shows the ShouldProcess.No count.
              tbImageCountNotToCompute.Text = lRejectedNumber.ToString();
              tbImageCountInError.Text = lErrorNumber.ToString();


              tbImageCountStar0.Text = sObjectByStar[0].ToString();
              tbImageCountStar1.Text = sObjectByStar[1].ToString();
              tbImageCountStar2.Text = sObjectByStar[2].ToString();
              tbImageCountStar3.Text = sObjectByStar[3].ToString();
              tbImageCountStar4.Text = sObjectByStar[4].ToString();
              tbImageCountStar5.Text = sObjectByStar[5].ToString();

              tbImageCountNonComputable.Text = computableNumber.ToString();

              // A preference value of 1 collapses both the header and the count of every star row;
              // any other value leaves all twelve visible.
              if (Settings.Default.PrefsShowThumbnailStars == 1)
              {
                  // Star rate
                  tbHeaderCountStar0.Visibility = Visibility.Collapsed;
                  tbHeaderCountStar1.Visibility = Visibility.Collapsed;
                  tbHeaderCountStar2.Visibility = Visibility.Collapsed;
                  tbHeaderCountStar3.Visibility = Visibility.Collapsed;
                  tbHeaderCountStar4.Visibility = Visibility.Collapsed;
                  tbHeaderCountStar5.Visibility = Visibility.Collapsed;

                  tbImageCountStar0.Visibility = Visibility.Collapsed;
                  tbImageCountStar1.Visibility = Visibility.Collapsed;
                  tbImageCountStar2.Visibility = Visibility.Collapsed;
                  tbImageCountStar3.Visibility = Visibility.Collapsed;
                  tbImageCountStar4.Visibility = Visibility.Collapsed;
                  tbImageCountStar5.Visibility = Visibility.Collapsed;
              }
          }


     





    }

}
