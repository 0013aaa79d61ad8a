/*
 * Drives an AI painting page with two modes chosen by type: 0 sends a typed prompt, and 1 sends
 * the URL of an image the user uploaded through AliyunOssUtil. The style choice is kept separately
 * for each mode in styles1 and styles2, while resolution is shared, so switching tabs keeps each
 * mode's style. ClickInput checks the current mode's input, login, membership and the remaining
 * daily count before StartPainting posts the request through RequestApi.AiImage and shows the
 * returned image URL. ClickSave then writes the displayed image to a PNG file the user picks.
 */
using talbeno.Models;
using talbeno.ViewModels;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace talbeno.Views
{
    /// <summary>
    /// Painting.xaml 的交互逻辑
    /// </summary>
    public partial class Painting : Page
    {
        /// <summary>
        /// Located once when the page is built; null if no MainWindow is open at that moment.
        /// </summary>
        MainWindow _mainWindow = Application.Current.Windows
            .Cast<Window>()
            .FirstOrDefault(window => window is MainWindow) as MainWindow;

        /// <summary>
        /// 0 sends the typed prompt, 1 sends the uploaded image URL; set by ClickWST and ClickTST
        /// and read by style selection, validation and request building.
        /// </summary>
        private int type = 0;

        /// <summary>
        /// Style code for mode 0; styles2 holds the one for mode 1, and both start at the same
        /// default.
        /// </summary>
        String styles1 = "401";//可选项
        String styles2 = "401";//可选项
        /// <summary>
        /// Sent as is in the resolution field; replaced by the title of the chosen size option.
        /// </summary>
        String resolution = "768:768";//输出图片尺寸
        /// <summary>
        /// Set by a successful upload and empty until then, which blocks mode 1 in ClickInput.
        /// </summary>
        string imageUrl = "";
        public Painting()
        {
            InitializeComponent();
            this.DataContext = new PaintingViewModel();
        }
        private void ClickZhouyu(object sender, RoutedEventArgs e)
        {
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Members see the remaining daily count; everyone else gets a prompt to subscribe, and
            // the second count line is hidden.
            if(talbeno.Utils.UserInfo.GetSettingString("vipstatus")=="1")
            {
                PaintNumText2.Visibility = Visibility.Visible;
                PaintNumText.Text = "今天剩余绘画次数：" + Common.APP.PaintingNum + "次";
            }
            else
            {
                PaintNumText2.Visibility = Visibility.Hidden;
                PaintNumText.Text = "请先开通会员";
            }
        }
        /// <summary>
        /// Refreshes the count text only for members and leaves it unchanged for others; unlike
        /// Page_Loaded it also makes PaintNumText visible.
        /// </summary>
        public void GetTimeAfter()
        {
            if (talbeno.Utils.UserInfo.GetSettingString("vipstatus") == "1")
            {
                PaintNumText.Visibility = Visibility.Visible;
                PaintNumText2.Visibility = Visibility.Visible;
                PaintNumText.Text = "今天剩余绘画次数：" + Common.APP.PaintingNum + "次";
            }
        }
        private void ClickShili(object sender, MouseButtonEventArgs e)//点击示例文案
        {
            // Copies the sample text from the clicked Border's TextBlock child into the prompt
            // box.
            var content = ((sender as Border).Child as TextBlock).Text;
            inputText.Text = content;
        }

        private void RadioButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ///选择绘画风格
            PaintingModel shuju = (sender as FrameworkElement).DataContext as PaintingModel;

            // The choice goes into the current mode's slot, so each mode keeps its own style.
            if (type == 0)
            {
                styles1 = shuju.type;
            }
            else
            {
                styles2 = shuju.type;
            }

        }
        private void RadioButton_Click2(object sender, System.Windows.RoutedEventArgs e)
        {
            ///选择图片尺寸
            CreationTypeModel shuju = (sender as FrameworkElement).DataContext as CreationTypeModel;
            // The option's title is used directly as the resolution value, in the same form as the
            // default "768:768".
            resolution = shuju.title;

        }
        private void ClickInput(object sender, RoutedEventArgs e)//点击生成图片
        {
            // Each mode checks only its own input: mode 0 needs text, mode 1 needs an uploaded
            // image.
            if ("" == inputText.Text && type==0)
            {
                HandyControl.Controls.Growl.Info("请输入创作需求");
                return;
            }
            if(imageUrl.Length == 0 && type == 1)
            {
                HandyControl.Controls.Growl.Info("请先上传图片");
                return;
            }
            if (talbeno.Utils.UserInfo.GetSettingString("userid").Trim().Length == 0)
            {
                _mainWindow.ClickLogin(null, null);
            }else 
            {
                if (talbeno.Utils.UserInfo.GetSettingString("vipstatus") != "1")
                {
                    _mainWindow.ClickVip(null, null);
                }
                else
                {
                    // PaintingNum is held as a string and parsed here; at least one remaining
                    // painting is required.
                    if (Int32.Parse(Common.APP.PaintingNum) >= 1)
                    {
                        StartPainting();
                    }
                    else
                    {
                        HandyControl.Controls.Growl.Info("当天使用次数已经用完");
                    }


                }

            }


        }
        private async void StartPainting()//开始绘画
        {
            // CRLF must be replaced before lone LF or CR are turned into commas. Otherwise one
            // Windows line break would become ",,". For example, "cat\r\ndog" and "cat\ndog" both
            // become "cat,dog".
            var input = inputText.Text.Replace("\r\n", ",").Replace("\n", ",").Replace("\r", ",");

            _mainWindow._loading.Visibility = Visibility.Visible;
            _mainWindow._loading.TextBox.Text = "正在创作";
            // Disabled until the request finishes, so a second click cannot start another
            // painting.
            CreateButton.IsEnabled = false;

            Newtonsoft.Json.Linq.JObject data = new Newtonsoft.Json.Linq.JObject();
            if (type == 0)
                data.Add("styles", styles1);
            else
                data.Add("styles", styles2);
            data.Add("resolution", resolution);
            if (type == 0)
            {
                
                data.Add("prompt", input);
            }
            else
            {
                // Mode 1 still sends a prompt field, left empty, next to inputUrl.
                data.Add("prompt", "");
                data.Add("inputUrl", imageUrl);
            }


            var result = await talbeno.Api.RequestApi.AiImage(data, type);
            if (result != null)
            {
                // Success needs both code "200" and message "SUCCESS"; the image is then loaded
                // from data.results as a URI.
                if (result["code"].ToString() == "200")
                {
                    if (result["message"].ToString() == "SUCCESS")
                    {
                        var datas = (Newtonsoft.Json.Linq.JObject)result["data"];
                        resultImage.Source = new BitmapImage(new Uri(datas["results"].ToString()));
                        DescText.Visibility = Visibility.Hidden;
                        SaveBorder.Visibility = Visibility.Visible;
                        Utils.Login.GetTime();
                    }
                    else
                    {
                        HandyControl.Controls.Growl.Warning("生成失败,请检查是否有违规信息或联系客服");
                    }

                }
                else if (result["message"] != null)
                {
                    HandyControl.Controls.Growl.Warning(result["message"].ToString());
                }
                else
                {
                    HandyControl.Controls.Growl.Warning("创作失败，请联系客服或稍后重试");
                }

            }
            else
            {
                HandyControl.Controls.Growl.Warning("服务器超时，请联系客服或稍后重试");
            }
            // Reached on every path that does not throw, so the overlay closes and the button
            // works again even after a failure.
            _mainWindow._loading.Visibility = Visibility.Hidden;
            CreateButton.IsEnabled = true;
        }
        private void ClickSave(object sender, RoutedEventArgs e)//点击保存图片
        {
            var sfd = new System.Windows.Forms.SaveFileDialog(); //定义保存文件对象
            // Seconds since the Unix epoch, used as the default file name.
            string datetime = ((Int64)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();

            sfd.FileName = datetime;
            sfd.DefaultExt = ".png"; //默认扩展名
            sfd.Filter = "PNG Image (*.png)|*.png";//定义文件类型，
            var dialogResult = sfd.ShowDialog(); //显示对话框，等待用户选择
            if (dialogResult == System.Windows.Forms.DialogResult.OK)
            {
                var filepath = sfd.FileName;
                // OpenFile opens the chosen path for writing, and the using block closes it after
                // the PNG is written.
                using (var fileStream = sfd.OpenFile())
                {
                    var encoder = new PngBitmapEncoder();
                    // Encodes whatever resultImage currently shows as a single PNG frame.
                    encoder.Frames.Add(BitmapFrame.Create((BitmapSource)resultImage.Source));
                    encoder.Save(fileStream);
                }
                HandyControl.Controls.Growl.Info("图片保存成功");
            }

        }
        /// <summary>
        /// Returns -1 when the path does not exist.
        /// </summary>
        public static long GetFileLength(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(filePath);
                return fi.Length;
            }
            else
            {
                return -1;
            }
        }

        private void ClickWST(object sender, RoutedEventArgs e)
        {
            WSTView.Visibility = Visibility.Visible;
            TSTView.Visibility = Visibility.Hidden;
            WSTScroll.Visibility = Visibility.Visible;
            TSTScroll.Visibility = Visibility.Hidden;
            type = 0;
        }

        private void ClickTST(object sender, RoutedEventArgs e)
        {
            WSTView.Visibility = Visibility.Hidden;
            TSTView.Visibility = Visibility.Visible;
            TSTScroll.Visibility = Visibility.Visible;
            WSTScroll.Visibility = Visibility.Hidden;
            this.type = 1;
        }
        private void ChooseImportCopywritingOfImage(object sender, MouseButtonEventArgs e)
        {
           
            // An empty result, from a cancelled dialog or a file that is too large, leaves the
            // previous imageUrl and preview as they were.
            var image = UploadImage();
            if (!string.IsNullOrEmpty(image))
            {
                // Swaps the empty upload prompt for the preview area.
                importCopywritingOfImage_result.Visibility = Visibility.Hidden;
                importCopywritingOfImage_result2.Visibility = Visibility.Visible;
                imageUrl = image;
                // The preview loads from the uploaded URL, not from the local file.
                ImageUpload.Source = new BitmapImage(new Uri(imageUrl));

            }
        }
        public static string UploadImage()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Title = Common.APP.AppName + "-选择图片";
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = "图片|*.png;*.jpg;*.jpeg";
            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                HandyControl.Controls.Growl.Info("图片上传中");
                var fileName = openFileDialog.FileName;
                
                // 8 * 1024 * 1024 = 8,388,608 bytes; the check is strict, so a file of exactly
                // that size is rejected.
                if (GetFileLength(fileName) < 8 * 1024 * 1024)
                {
                        var date = System.DateTime.Now;
                    // The key is web2/winImage/year/month/day/ followed by the user id, Unix
                    // seconds and the file's own extension. Month and day are not zero-padded,
                    // and two uploads by one user in the same second produce the same key.
                    var url = talbeno.Utils.AliyunOssUtil.upload("web2/winImage/" + date.Year.ToString() + "/" + date.Month.ToString() + "/" + date.Day.ToString() + "/"  +Common.APP.UserId + DateTimeOffset.Now.ToUnixTimeSeconds() + System.IO.Path.GetExtension(fileName), fileName);

                    HandyControl.Controls.Growl.Success("图片上传成功");
                    return url.ToString();

                }
                else
                {
                    MessageBox.Show("图片不能大于8M");

                    return "";
                }
            }
            else
            {
                return "";
            }
        }
    }
}
