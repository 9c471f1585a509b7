/*
 * Builds a static forecast page in code: a column of fixed text cards, a forecast badge, a
 * candlestick chart and a summary row, stacked top to bottom. The constructor assembles the
 * layout, then calls candlestick, which binds the chart's only series to two hard-coded candles
 * from m_OHLC_template. No data comes from the server, and the texts are fixed English strings,
 * not looked up through the localization manager.
 */
using System.Collections.Generic;
using System.Linq;
using SyneTro.Responses;
using Syncfusion.SfChart.XForms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace SyneTro.Views
{
    public class GraphPage : ContentPage
    {
        /// <summary>
        /// Public field; candlestick relies on its first series being the CandleSeries added in the
        /// constructor.
        /// </summary>
        public SfChart CandleChart;

        public GraphPage()
        {
            // The three cards take a dark or light background from the device theme once, when the
            // page is built; a later theme change does not recolour them.
            var forecastView = new StackLayout()
            {
                Padding = 2,
                Children =
                {
                    new Label()
                    {
                        Text = "Overview of Market “EUR/USD”",
                        FontAttributes=FontAttributes.Bold,
                        FontSize=12,
                        Padding=new Thickness(0,0,0,0)
                    },
                    new PancakeView()
                    {
                        CornerRadius = 5,
                        Padding = 0,
                        BackgroundColor= Xamarin.Essentials.AppInfo.RequestedTheme== Xamarin.Essentials.AppTheme.Dark?Color.FromHex("#15181D"):Color.FromHex("#EFEFEF"),
                        Content= new Label()
                        {
                            Text="W: Strong short-term buyers could not force a level below 25d EMA, suggesting a short-term uptrend. BUY.",
                            FontSize=10,
                            Padding=new Thickness(3,0,3,2)
                        }
                    },
                    new PancakeView()
                    {
                        CornerRadius = 5,
                        Padding = 0,
                        BackgroundColor= Xamarin.Essentials.AppInfo.RequestedTheme== Xamarin.Essentials.AppTheme.Dark?Color.FromHex("#15181D"):Color.FromHex("#EFEFEF"),
                        Content= new Label()
                        {
                            Text="S: Mean reversion from Very oversold.1 Weeks (5-7) Pattern detected: Bullishness as 14d RSI is decreasing after Very oversold 0-1 0",
                            FontSize=10,
                            Padding=new Thickness(3,0,3,2)
                        }
                    },
                    new PancakeView()
                    {
                        CornerRadius = 5,
                        Padding = 0,
                        BackgroundColor= Xamarin.Essentials.AppInfo.RequestedTheme== Xamarin.Essentials.AppTheme.Dark?Color.FromHex("#15181D"):Color.FromHex("#EFEFEF"),
                        Content= new Label()
                        {
                            Text="L: Long-term downtrend as price is consistently below its 100d EMA (0 days).1.Market is in a cycle low phase, likely opportune for a trend up.2 Year (1-5),                            ",
                            FontSize=10,
                            Padding=new Thickness(3,0,3,2)
                        }
                    }
                }
            };
            // Badge with a fixed blue background, the same in both themes.
            var forecastView2 = new PancakeView()
            {
                CornerRadius = 5,
                Padding = 1,
                BackgroundColor = Color.FromHex("#1E96EB"),
                Content = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Children =
                                {
                                    new Label()
                                    {
                                        Text="Forecast : 3 month  ",
                                        Padding=new Thickness(2),
                                        FontSize=10,
                                        FontAttributes=FontAttributes.Bold
                                    },
                                    new Label()
                                    {
                                        Text="1.1397 USD",
                                        FontSize=9
                                    }
                                }
                }
            };
            var candleStick = new CandleSeries();
            // Both axes are numerical, so each candle's X must be a number; the chart's height is
            // fixed at 185.
            this.CandleChart = new SfChart()
            {
                PrimaryAxis = new NumericalAxis()
                {
                    ShowMajorGridLines = false,
                    FontSize = 5
                },
                SecondaryAxis = new NumericalAxis()
                {
                    FontSize = 5
                },
                HeightRequest = 185,
                Series =
                {
                candleStick
                 }
            };
            this.CandleChart.PrimaryAxis.ShowMajorGridLines = false;

            // Summary row whose badge has a fixed dark background that does not follow the theme.
            var ForecastViewStack = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Children =
                {
                    new PancakeView()
                    {
                        CornerRadius = 5,
                        Padding = 0,
                        BackgroundColor= Color.FromRgb(23, 30, 38),
                        HorizontalOptions=LayoutOptions.Start,
                        Content= new Label()
                        {
                           Text="-0.02%",
                            FontSize=9,
                            Padding=new Thickness(2)
                        }
                    },
                    new Label()
                    {
                        Text="2.7% upside potential  ",
                        Padding=new Thickness(2),
                        FontSize=12,
                        FontAttributes=FontAttributes.Bold
                    },
                    new Label()
                    {
                        Text="has been predicted for EUR/USD by our proprietary AI engine",
                            FontSize=12,
                            Padding=new Thickness(3,0,3,2),
                    }
                }
            };
            // The order of Children is the vertical order on screen.
            var preview = new StackLayout()
            {
                Padding = 5,
                Spacing = 5,
                Children =
                {
                 forecastView,
                 forecastView2,
                this.CandleChart,
                ForecastViewStack,
                }
            };
            this.Content = preview;
            // Runs after Content is set; the series is filled only here.
            this.candlestick();


        }
        /// <summary>
        /// Maps the series to Model properties by name, so renaming High, Low, Open, Close or X on
        /// Model breaks the binding with no compile error. A candle whose Close is below its Open
        /// is drawn as bearish and filled black; otherwise it is bullish and filled green.
        /// </summary>
        private void candlestick()
        {

            // The cast assumes Series[0] is the CandleSeries added in the constructor.
            CandleSeries item = (CandleSeries)this.CandleChart.Series[0];
            item.HighValuePath = "High";
            item.Color = Color.White;
            item.XBindingPath = "X";
            item.LowValuePath = "Low";
            item.OpenValuePath = "Open";
            item.CloseValuePath = "Close";
            item.CandleWidth = 8;
            item.BearFillColor = Color.Black;
            item.BullFillColor = Color.Green;
            item.Spacing = 1.5;
            this.CandleChart.Series[0].ItemsSource = m_OHLC_template();
        }
        /// <summary>
        /// Returns two candles, with X left unassigned. Example: (33, 21, 24, 23) opens at 24 and
        /// closes at 23, so it is bearish and black; (36, 25, 22, 30) opens at 22 and closes at 30,
        /// so it is bullish and green.
        /// </summary>
        public IList<Model> m_OHLC_template()
        {
            IList<Model> candles = new List<Model>();
            // Each tuple is ordered High, Low, Open, Close, not the usual open-high-low-close
            // order, so new values must be listed in that order.
            var data = new List<(double High, double Low, double Open, double Close)>
            {
                (33, 21, 24, 23),
                (36, 25, 22, 30)
            };
            foreach (var value in data)
            {
                candles.Add(new Model
                {
                    Close = value.Close,
                    High = value.High,
                    Low = value.Low,
                    Open = value.Open
                });
            } return candles;
        }
    }
}
