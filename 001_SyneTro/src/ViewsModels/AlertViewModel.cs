/*
 * Holds the editor state for one price alert: a symbol, one of four conditions (bid above, bid
 * below, ask above, ask below) and a trigger price, which is checked against that symbol's live
 * bid or ask. Picking a symbol or condition presets the price 20 pips past the matching quote. Any
 * change to the price, the condition or the symbol's spread-adjusted quotes runs CheckPrices,
 * which sets HasError, ErrorText and the condition code for the server. The view model starts from
 * a given symbol, from the first eligible symbol, or from an existing alert through FillData.
 * CreateAlert then sends either a new alert or an update through ClientService.
 */
using Acr.UserDialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Input;
using VFXConnections;
using SyneTro.Responses;
using SyneTro.ViewModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace SyneTro.ViewsModels
{
    public class AlertViewModel : BaseViewModel
    {
        #region Properties

        #region Fields
        private bool hasError;
        private string errorText;
        private System.Drawing.Color priceColor;
        /// <summary>
        /// Holds the server condition code "1" to "4". Only CheckPrices assigns it, so CreateAlert
        /// sends whatever the last check stored.
        /// </summary>
        private string Condition;
        /// <summary>
        /// Label order is fixed: 0 bid greater, 1 bid less, 2 ask greater, 3 ask less.
        /// SelectedIndex, CheckPrices and FillData all depend on this order.
        /// </summary>
        public ObservableCollection<string> Conditions = new ObservableCollection<string>();
        /// <summary>
        /// True after the constructors that start a blank alert, false after FillData; CreateAlert
        /// uses it to choose between create and update.
        /// </summary>
        private bool NewAlert;

        #endregion

        public Alert SelectedAlert;

        /// <summary>
        /// Rebuilt from the symbol buffer on every read, with the same filter AlertsViewModel
        /// checks before it opens the alert page.
        /// </summary>
        public List<MWSymbol> Symbols => VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(symbol => symbol.Type == 1 && symbol.IsVisible && symbol.IsUsed && symbol.Id != 1).ToList<MWSymbol>();
        public bool HasError
        {
            get { return hasError; }
            set
            {
                SetProperty(ref hasError, value);
            }
        }
        public string ErrorText
        {
            get { return errorText; }
            set
            {
                SetProperty(ref errorText, value);
            }
        }
        public System.Drawing.Color PriceColor
        {
            get { return priceColor; }
            set
            {
                SetProperty(ref priceColor, value);
            }
        }
        int _PipLocation;

        /// <summary>
        /// Unlike the SetProperty-based properties, this setter and StepValue's raise
        /// PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public int PipLocation
        {
            get
            {
                return _PipLocation;
            }
            set
            {
                _PipLocation = value;
                OnPropertyChanged();
            }
        }

        double _StepValue;

        public double StepValue
        {
            get
            {
                return _StepValue;
            }
            set
            {
                _StepValue = value;
                OnPropertyChanged();
            }
        }
        MWSymbol symbol;
        public MWSymbol Symbol
        {
            get { return symbol; }
            set
            {


                // With a null value, the dereference below throws and the catch absorbs it, so
                // Symbol stays null and no price is set; the parameterless constructor null-checks
                // symbol for this case.
                try
                {
                    SetProperty(ref symbol, value);
                    // Removing the handler before adding it keeps a single subscription on a
                    // symbol that is assigned more than once.
                    symbol.PropertyChanged -= Symbol_PropertyChanged;
                    symbol.PropertyChanged += Symbol_PropertyChanged;
                    // A negative pip location is made positive, e.g. -5 gives 5.
                    PipLocation = Math.Abs(symbol.PipLocation);
                    // Step is pip value times TickPip, e.g. 0.0001 × 10 gives 0.001.
                    StepValue = (double)(symbol.PipValue * (symbol.TickPip));
                    // The default price sits 20 pips past the quote in the direction the condition
                    // needs, e.g. bid 1.1000 with pip 0.0001 gives 1.1020 for "bid greater" and
                    // 1.0980 for "bid less". Each assignment goes through PriceValue, which reruns
                    // CheckPrices.
                    switch (SelectedIndex)
                    {
                        case 0:
                            PriceValue = symbol.BidWithSpread + (symbol.PipValue * 20);
                            break;
                        case 1:
                            PriceValue = symbol.BidWithSpread - (symbol.PipValue * 20);
                            break;
                        case 2:
                            PriceValue = symbol.AskWithSpread + (symbol.PipValue * 20);
                            break;
                        case 3:
                            PriceValue = symbol.AskWithSpread - (symbol.PipValue * 20);
                            break;
                        default:
                            break;
                    }

                }
                catch (Exception ex)
                {

                }


            }
        }

        public ObservableCollection<string> Collection
        {
            get
            {
                return Conditions;
            }
        }
        int selectedIndex;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            // Reads symbol directly, so a symbol must be assigned before the index changes. Ask
            // conditions (2, 3) take the ask color and the rest take the bid color. The price is
            // then reset to the 20-pip default for the new condition, which replaces any price the
            // user typed.
            set
            {
                SetProperty(ref selectedIndex, value);

                if (selectedIndex == 2 || selectedIndex == 3)
                {
                    PriceColor = symbol.AskColor;
                }
                else
                {
                    PriceColor = symbol.BidColor;
                }

                switch (SelectedIndex)
                {
                    case 0:
                        PriceValue = symbol.BidWithSpread + (symbol.PipValue * 20);
                        break;
                    case 1:
                        PriceValue = symbol.BidWithSpread - (symbol.PipValue * 20);
                        break;
                    case 2:
                        PriceValue = symbol.AskWithSpread + (symbol.PipValue * 20);
                        break;
                    case 3:
                        PriceValue = symbol.AskWithSpread - (symbol.PipValue * 20);
                        break;
                    default:
                        break;
                }
                CheckPrices();
            }
        }

        int _AlertSelectedIndex;

        public int AlertSelectedIndex
        {
            get { return _AlertSelectedIndex; }
            set { SetProperty(ref _AlertSelectedIndex, value); }
        }


        decimal priceValue;

        public decimal PriceValue
        {
            get => priceValue;
            // Runs CheckPrices on every assignment, even when SetProperty finds the value
            // unchanged.
            set
            {
                SetProperty(ref priceValue, value);
                CheckPrices();
            }
        }
        #endregion

        /// <summary>
        /// A new Command object is built on each read.
        /// </summary>
        public ICommand CreateAlertCommand
        {

            get
            {
                return new MvvmHelpers.Commands.Command(() => CreateAlert());

            }
        }

        public AlertViewModel(MWSymbol symbol)
        {
            Conditions.Add(LocalizationResourceManager.Current.GetValue("BidGreaterThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("BidLessThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("AskGreaterThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("AskLessThan"));
            // With SelectedIndex still 0, the Symbol setter already sets the bid + 20 pips price;
            // the direct field write below stores the same value again without notification.
            Symbol = symbol;
            NewAlert = true;
            priceValue = symbol.BidWithSpread + (symbol.PipValue * 20);

        }

        /// <summary>
        /// Refills the four labels from the current localization and resets the price field to bid
        /// + 20 pips, without raising PropertyChanged or running CheckPrices.
        /// </summary>
        public void UpdatePage()
        {
            Conditions.Clear();
            Conditions.Add(LocalizationResourceManager.Current.GetValue("BidGreaterThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("BidLessThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("AskGreaterThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("AskLessThan"));
            priceValue = symbol.BidWithSpread + (symbol.PipValue * 20);

        }
        public AlertViewModel()
        {

            Conditions.Add(LocalizationResourceManager.Current.GetValue("BidGreaterThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("BidLessThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("AskGreaterThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("AskLessThan"));
            // FirstOrDefault gives null when no symbol is eligible; Symbol then stays null and the
            // price keeps its default of zero.
            Symbol = Symbols.FirstOrDefault();
            NewAlert = true;
            if (symbol != null)
                priceValue = symbol.BidWithSpread + (symbol.PipValue * 20);

        }

        public AlertViewModel(Alert alert)
        {

            Conditions.Add(LocalizationResourceManager.Current.GetValue("BidGreaterThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("BidLessThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("AskGreaterThan"));
            Conditions.Add(LocalizationResourceManager.Current.GetValue("AskLessThan"));

            FillData(alert);

        }
        /// <summary>
        /// Order matters here. Symbol is set first so SelectedIndex can read its colors and quotes.
        /// SelectedIndex comes next and overwrites the price with the default. PriceValue comes
        /// last, so the stored alert value is what remains. long.Parse throws on a non-numeric
        /// SymbolID, and an unknown ID leaves symbol1 null.
        /// </summary>
        public void FillData(Alert alert)
        {
            SelectedAlert = alert;
            NewAlert = false;
   
            MWSymbol symbol1;
            VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(alert.SymbolID), out symbol1);
            Symbol = symbol1;
            // Alert condition codes 1–4 map to indices 0–3; any other code leaves the current
            // index unchanged.
            switch (alert.Condition)
            {
                case 1:
                    SelectedIndex = 0;
                    break;
                case 2:
                    SelectedIndex = 1;
                    break;
                case 3:
                    SelectedIndex = 2;
                    break;
                case 4:
                    SelectedIndex = 3;
                    break;
                default:
                    break;
            }
            // Type is 1-based, e.g. Type 1 selects item 0.
            AlertSelectedIndex = (alert.Type - 1);
            PriceValue = alert.Value;
        }

        /// <summary>
        /// The create path sends the symbol id, condition code, price and type 1, and stays on the
        /// page. The update path pops the page first, then sends the stored alert's id, symbol and
        /// type with the current condition and price.
        /// </summary>
        private void CreateAlert()
        {
            if (NewAlert)
            {
                UserDialogs.Instance.ShowLoading("");
                VertexAppManager.Instance.ClientService.CreateAlert(symbol.Id.ToString(), Condition, PriceValue.ToString(), 1);
            }
            else
            {
                UserDialogs.Instance.ShowLoading("");
                VertexAppManager.Instance.Navigation.PopAsync();
                VertexAppManager.Instance.ClientService.UpdateAlert(SelectedAlert.AlertId.ToString(), SelectedAlert.SymbolID, Condition, priceValue.ToString(), SelectedAlert.Type);

            }
        }

        public void Symbol_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only changes to the spread-adjusted quotes trigger a recheck; other symbol property
            // changes are ignored.
            if (e.PropertyName == "AskWithSpread" || e.PropertyName == "BidWithSpread")
            {
                CheckPrices();
            }
        }

        /// <summary>
        /// The price must lie strictly on the required side of the live quote, so an equal price is
        /// an error. For example, "ask less" (index 3) with ask 1.2000 and price 1.2000 sets
        /// HasError and a localized "PriceMustBeLessThan 1.2000". A passing check only clears
        /// HasError, and ErrorText keeps its last message. An index outside 0–3 changes nothing,
        /// including Condition.
        /// </summary>
        private void CheckPrices()
        {
            switch (selectedIndex)
            {
                case 0:
                    Condition = "1";
                    if (PriceValue <= Symbol.BidWithSpread)
                    {
                        HasError = true;
                        ErrorText = LocalizationResourceManager.Current.GetValue("PriceMustBeGreaterThan") + string.Format(" {0}", Symbol.BidWithSpread);
                    }
                    else
                    {
                        HasError = false;
                    }
                    break;
                case 1:
                    Condition = "2";
                    if (PriceValue >= Symbol.BidWithSpread)
                    {
                        HasError = true;
                        ErrorText = LocalizationResourceManager.Current.GetValue("PriceMustBeLessThan") + string.Format(" {0}", Symbol.BidWithSpread);
                    }
                    else
                    {
                        HasError = false;
                    }
                    break;
                case 2:
                    Condition = "3";
                    if (PriceValue <= Symbol.AskWithSpread)
                    {
                        HasError = true;
                        ErrorText = LocalizationResourceManager.Current.GetValue("PriceMustBeGreaterThan") + string.Format(" {0}", Symbol.AskWithSpread);
                    }
                    else
                    {
                        HasError = false;
                    }
                    break;
                case 3:
                    Condition = "4";
                    if (PriceValue >= Symbol.AskWithSpread)
                    {
                        HasError = true;
                        ErrorText = LocalizationResourceManager.Current.GetValue("PriceMustBeLessThan") + string.Format(" {0}", Symbol.AskWithSpread);
                    }
                    else
                    {
                        HasError = false;
                    }
                    break;
            }
        }
        public override void OnCallBack()
        {
           
        }
    }
}
