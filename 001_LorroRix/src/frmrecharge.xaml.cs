/*
 * A window that lists purchasable products as uPrice buttons on a canvas and shows a payment code
 * for the chosen one. The constructor builds the buttons and selects the first, so an order
 * request is sent as soon as the window is created. Each selection unchecks all the buttons,
 * checks the chosen one, asks CDBNetV2.unified_order for an order and paints the returned image,
 * or a default one on failure. Texts are shown through the shared view model bound as DataContext.
 * The refresh grid reloads the VIP day count into that model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using LorroRix.Model;
using System.Collections.Concurrent;

namespace LorroRix
{
    /// <summary>
    /// frmRecharge.xaml 的交互逻辑
    /// </summary>
    public partial class frmRecharge : Window
    {
        /// <summary>
        /// One button per product, in product order, kept so a selection can uncheck all the
        /// others.
        /// </summary>
        private ViewCtrl.uPrice[] myCheckButtonArr = null;

        public frmRecharge(List<ProductItem> product_list)
        {
            InitializeComponent();
            // The shared view model, so its mVipDays and amount text show here through binding.
            this.DataContext = CState.frmViewModelEntity;
            CreateCheckButtonList(product_list);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            IniUI();
            Topmost = true;
        }

        private void IniUI()
        {
            gridClose.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.close2);
            gridRefresh.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.Nrefresh);
            gridRefresh.ToolTip = CState.clan.GetLanFromEnum(EMulLanguage.tipRefreshVipDays);
        }

        /// <summary>
        /// Shared click handler for the close and refresh grids. Refresh errors are ignored, and
        /// the model is set only when the day count changed.
        /// </summary>
        private void gridsClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Grid g = sender as Grid;
            if (g != null)
            {
                if (g == gridClose)
                {
                    this.Close();
                }
                else if (g == gridRefresh)
                {
                    try
                    {
                        int vipDays = CDBNetV2.vip_days();
                        if (vipDays != CState.frmViewModelEntity.mVipDays) CState.frmViewModelEntity.mVipDays = vipDays;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private void Window_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Lets the window be dragged from any spot that receives a left mouse press.
            this.DragMove();
        }

        private void CreateCheckButtonList(List<ProductItem> products)
        {
            myCheckButtonArr = new ViewCtrl.uPrice[products.Count];
            int n = 0;
            // Buttons sit 33 from the left, 130 from the top and 77 apart. With a height of 60
            // that leaves a gap of 17.
            int offLeft = 33;
            int offTop = 130;
            foreach (var item in products)
            {
                ViewCtrl.uPrice btn = new ViewCtrl.uPrice();
                btn.Width = 280;
                btn.Height= 60;
                btn.Text = item.product_name;
                // Language index 1 swaps Chinese parts of the product name for English text.
                if (CState.clan.GetLanUsingIndex() == 1)
                {
                    btn.Text = btn.Text.Replace("天数据同步", "-day data synch");
                    btn.Text = btn.Text.Replace("天试用", "-day data synch");
                }
                // Amounts are in hundredths, so 1990 shows as 19.90. The original price is shown
                // only when it differs from the charged amount, otherwise it is empty.
                btn.Price = item.amount != item.amount_ori ? (item.amount_ori/ 100.0).ToString("0.00") : "" ;
                btn.RealPrice = (item.amount / 100.0).ToString("0.00");
                btn.Tag = item;
                btn.IsLimitedPur = item.is_discount == 1;
                Canvas.SetLeft(btn, offLeft);
                // For example, the third button (n = 2) sits at 130 + 2 × 77 = 284. If the window
                // is 344 or shorter, it grows to 284 + 60 + 15 = 359.
                int top = offTop + n * 77;
                Canvas.SetTop(btn, top);
                if (this.Height <= top + btn.Height)
                {
                    this.Height = top + btn.Height+ 15;
                }
                btn.PreviewMouseLeftButtonDown += (o, e) =>
                {
                    // The handler keeps this iteration's own item and button, so each button
                    // selects its own product.
                    myCheckButtonClick(item, btn);
                };
                myCheckButtonArr[n] = btn;
                cvLeft.Children.Add(btn);
                n++;
            }

            // Selecting the first product here is what sends the first order request.
            if (myCheckButtonArr.Length>0)
            {
                myCheckButtonClick(products.ElementAt(0), myCheckButtonArr[0]);
            }
        }

        private void myCheckButtonClick(ProductItem item, ViewCtrl.uPrice btn)
        {
            foreach (var btnSub in myCheckButtonArr)
            {
                btnSub.IsChecked = false;
            }
            btn.IsChecked = true;
            // Sets the amount text before the request, and a failed request replaces it with the
            // error message.
            CState.frmViewModelEntity.mTxtRechargeAmountInfo = string.Format("{0} ¥{1:0.00}", CState.clan.GetLanFromEnum(EMulLanguage.tipPay), item.amount / 100.0 );
            var req = new { product_id = item.product_id, trade_type = "NATIVE" };
            // On success Item2 holds a base64-encoded image, which is decoded into a bitmap for
            // the code grid.
            var order = CDBNetV2.unified_order(req);
            if (order.Item1)
            {
                string base64_code = order.Item2;
                byte[] imageBytes = System.Convert.FromBase64String(base64_code);
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(new System.IO.MemoryStream(imageBytes));
                gridBarcode.Background =  LorroRix.CState.CvtBmpToBsh(bitmap);
            }
            else
            {
                // In English mode one known Chinese error text is replaced. Any other message is
                // shown as it was returned.
                CState.frmViewModelEntity.mTxtRechargeAmountInfo = CState.clan.GetLanUsingIndex() == 1 ? order.Item2.Replace("不满足限时优惠条件", "Unmet offer" ) : order.Item2;
                gridBarcode.Background = CState.CvtBmpToBsh(LorroRix.Properties.Resources.barcode);
            }
        }
    }
}
