namespace SyneTro.Views
{
    using System;
    using System.Linq;
    using Acr.UserDialogs;
#if FOREIGN_CODE
    using DALTETIXConnections;
    using SyneTro.Interfaces;
    using SyneTro.Resources;
    using SyneTro.Services;
#endif

    using Xamarin.Forms;

    /// <summary>
    ///     Send mail class for sending mail .
    /// </summary>
    public partial class SendMailPage : ContentPage
    {
#if FOREIGN_CODE
        // Mail client pasted from another app (AccountManager, DataManager, mail server fields); only the department row below is this page's.
        /// <summary>
        ///     send mail flag.
        /// </summary>
        private readonly bool sendMailFlag;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SendMailPage" /> class.
        /// </summary>
        /// <param name="accountManager"> Parameter estecoountmanager. </param>
        /// <param name="clientLinkForSendingMail"> Parameter client link for sending mail. </param>
        /// <param name="srId"> Parameter estser. </param>
        /// <param name="tbId"> Parameter tbid. </param>
        /// <param name="pdfFile"> Parameter pdffile. </param>
        /// <param name="user"> Parameter estuser. </param>
        public SendMailPage(
            AccountManager accountManager,
            int clientLinkForSendingMail = 0,
            int srId = 0,
            int tbId = 0,
            byte[] pdfFile = null,
            string user = "")
        {
            this.InitializeComponent();
            // A non-zero link takes the e-mail of the company whose PRENr matches it. Zero falls
            // back to the first setup row's SetEmail. No match gives null, which the check below
            // treats like an empty address.
            var clientemail = clientLinkForSendingMail != 0 ? DataManager.TmCompany.Where(x => x.PRENr == clientLinkForSendingMail).Select(x => x.EMail).FirstOrDefault() : DataManager.Setup[0].SetEmail;
            if (string.IsNullOrEmpty(clientemail))
            {
                UserDialogs.Instance.Toast(GeneralResxText.EmailAdressIncorrect);
                // Navigation back is posted to the main thread instead of run here, because the
                // page is still being built. The early return skips all field setup and any send.
                Device.BeginInvokeOnMainThread(() => App.GoBack());
                return;
            }

            if (clientLinkForSendingMail != 0)
            {
                ToMail.Text = clientemail;
                ToMail.IsEnabled = false;
                SetEmail.IsActive = false;
                if (DataManager.Setup[0].SetCC.Length != 0)
                {
                    // The copy field is shown when no parameter with Va_id 61 exists, when that
                    // parameter's value is true, or when emailRight has wfstr equal to 1.
                    // Otherwise the CC stays hidden even though SetCC is set.
                    if (!DataManager.adm_parameters.Where(x => x.Va_id == 61).Any() || (bool)(bool?)DataManager.adm_parameters.Where(x => x.Va_id == 61).Select(x => x.value).FirstOrDefault() || (DataManager.emailRight != null && DataManager.emailRight.GetwfstRight.wfstr == 1))
                    {
                        this.Coppy.IsVisible = true; 
                        this.Coppy.Text = DataManager.Setup[0].SetCC;
                    }
                    else
                    {
                        this.Coppy.IsVisible = false;
                    }
                }
                else
                {
                    this.Coppy.IsVisible = false;
                }
            }
            else
            {
                // The fixed-address branch needs all three of these: no wfstr right (emailRight
                // null or wfstr 0), the Va_id 61 rule allowing it (missing, or true together with
                // SetOBind 0), and a non-null EAP_OS_UsrId. Otherwise the user may edit the
                // recipient.
                if (((DataManager.emailRight == null || DataManager.emailRight.GetwfstRight.wfstr == 0) && (!DataManager.adm_parameters.Where(x => x.Va_id == 61).Any() || ((bool)(bool?)DataManager.adm_parameters.Where(x => x.Va_id == 61).Select(x => x.value).FirstOrDefault() && DataManager.Setup[0].SetOBind == 0))) && accountManager.EAP_OS_UsrId != null)
                {
                    this.SetEmail.IsActive = false;
                    this.ToMail.Text = DataManager.Setup[0].SetEmail;
                    this.ToMail.IsEnabled = false;
                    if (DataManager.Setup[0].SetCC.Length != 0)
                    {
                        this.Coppy.IsVisible = true;
                        this.Coppy.Text = DataManager.Setup[0].SetCC;
                    }
                    else
                    {
                        this.Coppy.IsVisible = false;
                    }
                }
                else
                {
                    // SetEmail starts active here, so the recipient stays editable. Clients get
                    // their company's MainContactEmail, everyone else gets EmailConstants.ToEmail.
                    this.SetEmail.IsActive = true;
                    if (MyDeviceList.Isclient)
                    {
                        var company = DataManager.TmCompany.FirstOrDefault(x => x.PRENr == accountManager.EAP_OS_UsrId);
                        this.ToMail.Text = company?.MainContactEmail;
                    }
                    else
                    {
                        this.ToMail.Text = EmailConstants.ToEmail;
                    }
                }
            }          

            // The page sends only when all four send arguments are set. A zero srId or tbId, a
            // null pdfFile or an empty user leaves it as a settings editor, and OnSaveButtonClick
            // then saves instead of sending.
            this.sendMailFlag = !(srId == 0 || tbId == 0 || pdfFile == null || user == string.Empty);
            if (!this.sendMailFlag)
            {
                return;
            }

            // Runs in the constructor after ToMail and Coppy are filled, so the send goes to the
            // address just chosen above. Moving this call earlier would send with empty fields.
            ServiceLocator.Instance.Resolve<ISendMail>().SendMailPdf(EmailConstants.Subject, "DALTETIX" + srId, pdfFile, this.ToMail.Text, this.Coppy.Text);
        }

        /// <summary>
        ///     Sets the EncodedMessageFlag to true and focuses to entry if user checks the "set Email"
        ///     checkbox otherwise sets EncodedMessageFlags to fasle and loads the company Email to ToMail
        ///     entryfield.
        /// </summary>
        /// <param name="sender"> The EventHandler. </param>
        /// <param name="e"> The EventHandler arguments. </param>
        private void OntCheckChanged(object sender, EventArgs e)
        {
            if (this.SetEmail.IsActive)
            {
                this.ToMail.IsEnabled = true;
                this.ToMail.Focus();
            }
            else
            {
                this.ToMail.IsEnabled = false;
                if (MyDeviceList.Isclient)
                {
                    // The account data is reloaded before EAP_OS_UsrId is read, so the lookup
                    // below uses the current selection. The constructor reads the id from its
                    // accountManager argument instead.
                    DALTETIXConn.AccMan.setSelectsAccountData();
                    var user = DataManager.TmCompany.FirstOrDefault(x => x.PRENr == DALTETIXConn.AccMan.EAP_OS_UsrId);
                    this.ToMail.Text = user?.MainContactEmail;
                }
                else
                {
                    this.ToMail.Text = EmailConstants.ToEmail;
                }
            }
        }

        /// <summary>
        ///     Calls the ContinuewithEmail() method when the save button click event is executed.
        /// </summary>
        /// <param name="sender"> The object that raised the event i.e save button. </param>
        /// <param name="e"> The EventHandeler argument. </param>
        public async void OnSaveButtonClick(object sender, EventArgs e)
        {
            await Connections.LabelClick(e);
            var outlookEmail = new OutlookEmail(ServiceLocator.Instance.Resolve<IFileAccessHelper>(), ServiceLocator.Instance.Resolve<IKeyValueStore>());
            outlookEmail.CreateEmail(this.ToMail.Text, this.Coppy.Text);
            
            // This save runs before the branch and reads TmEmail[0], so it is skipped while
            // TmEmail has no entry yet.
            if (DataManager.TmEmail.Count != 0)
            {
                await DALTETIXConn.MailServi.SaveTempMail(DataManager.TmEmail[0].EMRecnum);
            }
            if (this.sendMailFlag)
            {
                // Sending is dispatched to the main thread because it reads entry and switch
                // values from the UI.
                await Device.InvokeOnMainThreadAsync(() => this.Sendmail());
            }
            else
            {
                // With SetEmail active the page stays open after saving. Otherwise it saves and
                // navigates back.
                if (this.SetEmail.IsActive == true)
                {
                    this.SaveMailStageTowFinsh();
                }
                else
                {
                    this.SaveMailStageTow();
                    // GoBack runs even if SaveMailStageTow skipped saving because ToMail was
                    // empty.
                    App.GoBack();
                }
            }            
        }

        /// <summary>
        ///     Send Email stage one.
        /// </summary>
        public void Sendmail()
        {
            this.SaveMailStageTowFinsh();
        }

        /// <summary>
        ///     Save email setttings stage two.
        /// </summary>
        private void SaveMailStageTow()
        {
            // An empty or null recipient skips the whole save, including the switch and port
            // values.
            if (this.ToMail.Text != string.Empty && this.ToMail.Text != null)
            {
                // An existing record is updated and an empty list creates one. Both paths then
                // write the same values into TmEmail[0].
                if (DataManager.TmEmail.Count != 0)
                {
                    this.SaveMail();
                }
                else
                {
                    this.CreateMail();
                }

                // Each switch is stored as a byte flag: toggled gives 1 and off gives 0.
                DataManager.TmEmail[0].EMGoodMailServer = !this.GoodMailServer.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMImapServer = !this.Imap.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMHtmlFormat = !this.Html.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].AuthenticationCode = !this.Authenication.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMReceiptConf = !this.DelReceipt.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMAutodisPlay = !this.Autodisplay.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMPopServer = this.InForPopServer.Text;
                // Empty or non-numeric port text keeps the stored port value. CreateMail and
                // SaveMail pass the port as raw text.
                DataManager.TmEmail[0].EMPopPort = int.TryParse(this.InForPopPort.Text, out var popPort) ? popPort : DataManager.TmEmail[0].EMPopPort;
                DataManager.TmEmail[0].EMUsername = this.InForUsername.Text;
                DataManager.TmEmail[0].EMPassword = this.InForPassword.Text;
                DataManager.TmEmail[0].EMMailServer = this.OurForMailServer.Text;
                DataManager.TmEmail[0].EMMailPort = int.TryParse(this.OurForMailPort.Text, out var mailPort) ? mailPort : DataManager.TmEmail[0].EMMailPort;
                DataManager.TmEmail[0].EMConMail = !this.TextMailCopy.IsToggled ? (byte)0 : (byte)1;
            }
        }

        /// <summary>
        ///     Save email setttings stage two finsh.
        /// </summary>
        private void SaveMailStageTowFinsh()
        {
            // Same steps as SaveMailStageTow. It is reached through Sendmail and when SetEmail is
            // active.
            if (this.ToMail.Text != string.Empty && this.ToMail.Text != null)
            {
                if (DataManager.TmEmail.Count != 0)
                {
                    this.SaveMail();
                }
                else
                {
                    this.CreateMail();
                }

                DataManager.TmEmail[0].EMGoodMailServer = !this.GoodMailServer.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMImapServer = !this.Imap.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMHtmlFormat = !this.Html.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].AuthenticationCode = !this.Authenication.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMReceiptConf = !this.DelReceipt.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMAutodisPlay = !this.Autodisplay.IsToggled ? (byte)0 : (byte)1;
                DataManager.TmEmail[0].EMPopServer = this.InForPopServer.Text;
                DataManager.TmEmail[0].EMPopPort = int.TryParse(this.InForPopPort.Text, out var popPort) ? popPort : DataManager.TmEmail[0].EMPopPort;
                DataManager.TmEmail[0].EMUsername = this.InForUsername.Text;
                DataManager.TmEmail[0].EMPassword = this.InForPassword.Text;
                DataManager.TmEmail[0].EMMailServer = this.OurForMailServer.Text;
                DataManager.TmEmail[0].EMMailPort = int.TryParse(this.OurForMailPort.Text, out var mailPort) ? mailPort : DataManager.TmEmail[0].EMMailPort;
                DataManager.TmEmail[0].EMConMail = !this.TextMailCopy.IsToggled ? (byte)0 : (byte)1;
            }
        }

        /// <summary>
        ///     Create Emails and get access to Database to save the mail data.
        /// </summary>
        private void CreateMail()
        {
            // CreateMail is only called when TmEmail is empty, yet it reads TmEmail[0] for record
            // number, sender, subject and text.
            var datamanager = DataManager.LoadFromDB();
            datamanager.SaveTempMail(
                DataManager.TmEmail[0].EMRecnum,
                DataManager.TmEmail[0].EMSendMail,
                this.ToMail.Text,
                DataManager.TmEmail[0].EMMailSubject,
                DataManager.TmEmail[0].EMMailText,
                !this.GoodMailServer.IsToggled ? (byte)0 : (byte)1,
                !this.Imap.IsToggled ? (byte)0 : (byte)1,
                !this.Html.IsToggled ? (byte)0 : (byte)1,
                !this.Authenication.IsToggled ? (byte)0 : (byte)1,
                !this.DelReceipt.IsToggled ? (byte)0 : (byte)1,
                !this.Autodisplay.IsToggled ? (byte)0 : (byte)1,
                this.InForPopServer.Text,
                this.InForPopPort.Text,
                this.InForUsername.Text,
                this.InForPassword.Text,
                this.OurForMailServer.Text,
                this.OurForMailPort.Text,
                !this.TextMailCopy.IsToggled ? (byte)0 : (byte)1,
                DefaultValues.CreateDateTime);
        }

        /// <summary>
        ///     Save Mail.
        /// </summary>
        private void SaveMail()
        {
            // The record number of TmEmail[0] goes last and picks the record to update. The
            // recipient comes from ToMail, not from the stored row.
            var datamanager = DataManager.LoadFromDB();
            datamanager.SaveMail(
                this.ToMail.Text,
                DataManager.TmEmail[0].EMFromMail,
                DataManager.TmEmail[0].EMMailSubject,
                DataManager.TmEmail[0].EMMailText,
                !this.GoodMailServer.IsToggled ? (byte)0 : (byte)1,
                !this.Imap.IsToggled ? (byte)0 : (byte)1,
                !this.Html.IsToggled ? (byte)0 : (byte)1,
                !this.Authenication.IsToggled ? (byte)0 : (byte)1,
                !this.DelReceipt.IsToggled ? (byte)0 : (byte)1,
                !this.Autodisplay.IsToggled ? (byte)0 : (byte)1,
                this.InForPopServer.Text,
                this.InForPopPort.Text,
                this.InForUsername.Text,
                this.InForPassword.Text,
                this.OurForMailServer.Text,
                this.OurForMailPort.Text,
                !this.TextMailCopy.IsToggled ? (byte)0 : (byte)1,
                DefaultValues.CreateDateTime,
                DataManager.TmEmail[0].EMRecnum);
        }

#endif
        /// <summary>
        ///     Creates the item template showing a check box and a name for each selectable entry.
        /// </summary>
        /// <returns> The item data template. </returns>
        private DataTemplate CreateSelectableItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var root = new StackLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Fill,
                };

                var row = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Fill,
                };

                var checkBox = new CheckBox
                {
                    Margin = new Thickness(0),
                };
                // The row span and column are Grid attached values. They only affect layout if
                // this check box is placed in a Grid. Inside the StackLayout used here they are
                // ignored.
                Grid.SetRowSpan(checkBox, 2);
                Grid.SetColumn(checkBox, 0);
                // A two-way binding writes the tick back to the item's IsSelected, so the
                // selection lives on the bound item and not in the view.
                checkBox.SetBinding(CheckBox.IsCheckedProperty, "IsSelected", BindingMode.TwoWay);
                checkBox.VerticalOptions = LayoutOptions.Center;
                // The check box colour follows the app theme. It uses the light or dark resource
                // found by FindResource at the time the template is created.
                checkBox.SetOnAppTheme(
                    CheckBox.ColorProperty,
                    this.FindResource("LightOnBackgroundColor"),
                    this.FindResource("DarkOnBackgroundColor"));
                row.Children.Add(checkBox);

                var nameLabel = new Label
                {
                    FontFamily = "Calibrilight",
                    FontSize = 15,
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                // A dynamic resource, so the label colour updates if PageTitleColor is replaced at
                // run time.
                nameLabel.SetDynamicResource(Label.TextColorProperty, "PageTitleColor");
                nameLabel.VerticalOptions = LayoutOptions.Center;
                nameLabel.VerticalTextAlignment = TextAlignment.Center;
                row.Children.Add(nameLabel);

                root.Children.Add(row);

                // A thin, faint line under each entry: 0.5 units high at 20 % opacity.
                root.Children.Add(new BoxView
                {
                    BackgroundColor = Color.Gray,
                    HeightRequest = 0.5,
                    Opacity = 0.2,
                });

                return root;
            });
        }

        /// <summary>
        ///     Looks up a resource in the page resources first and then in the application resources.
        /// </summary>
        /// <param name="key"> The resource key. </param>
        /// <returns> The resource value. </returns>
        private object FindResource(string key)
        {
            // Page resources win over application resources with the same key.
            if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
            {
                return value;
            }

            // The indexer throws KeyNotFoundException when the key is not in the application
            // resources either.
            return Application.Current.Resources[key];
        }
    }
}
