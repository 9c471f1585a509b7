/*
 * Hosts a chart web view and links it to the trading data buffers. The view loads a local
 * index.html whose query string carries the symbol, the server time zone, the theme and the
 * language. Public methods give the chart JSON strings for history bars, the live bar, symbol
 * search and the current order and position lines. Changes to the line set go out as serialized
 * ChartOrderData on the MessagingCenter "callback" message. When chart trading is enabled,
 * collection events on positions and pending orders add or remove lines, capped through LinesCount
 * and DrawnLines. Dragged or cancelled lines pass through price validation and a confirm dialog
 * before a ClientService call, and rejected drags are redrawn at their stored price.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using SyneTro.CustomControls;
using SyneTro.Responses;
using SyneTro.ViewsModels;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace SyneTro
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WebChartPage : ContentPage
	{
		/// <summary>
		/// Counts lines toward a cap of 20: the Add branches and SyncOrderPos increment it, and
		/// Remove branches decrement it only when the id is found in DrawnLines. SetSymbol,
		/// SyncOrderPos and a positions Reset set it back to 0. Once it reaches 20, further Add
		/// events draw nothing.
		/// </summary>
		public int LinesCount = 0;
		/// <summary>
		/// Ids of lines recorded by SyncOrderPos, which is the only shown code that appends here.
		/// An order with both an SL and a TP line adds its plain id twice, and each Remove lookup
		/// takes out one entry.
		/// </summary>
		public List<string> DrawnLines = new List<string>();
		/// <summary>
		/// Replaced with a new source on each SetChartHistory call, which then blocks on
		/// Task.Result. That call returns only after this source is completed with the history
		/// JSON. Because a new source is made per call, a result set for an earlier request cannot
		/// answer a later one.
		/// </summary>
		public TaskCompletionSource<string> tcs;
		/// <summary>
		/// SymbolPricesChanged forwards price ticks to SetLiveBar only while this is true, so the
		/// half-tick bar is frozen until it is set.
		/// </summary>
		public bool IsReady { get; set; }

		/// <summary>
		/// Symbol name placed in the chart URL and saved as the "ChartSymbolName" preference. It
		/// holds "N/A" when the parameterless constructor finds no usable symbol.
		/// </summary>
		public string SymbolName;
		/// <summary>
		/// Set by the parameterless constructor and by Init2 from the saved id. The constructor
		/// that takes a symbol does not set it.
		/// </summary>
		public MWSymbol ChartSymbol;
		/// <summary>
		/// Copies the half-tick flag of the most recent SetChartHistory load. The flag is true when
		/// that call attached a symbol to the view model.
		/// </summary>
		public bool GetHalfTick;

		/// <summary>
		/// Makes Init run its setup and event subscriptions once. SetSymbol also checks it, so a
		/// symbol change is messaged only after the web view has been set up. Init2 sets it without
		/// checking it.
		/// </summary>
		public bool initialized = false;
		public bool FirstTimeAfterLogin = true;
		/// <summary>
		/// Picks the chart symbol from the saved "ChartSymbol" id, then falls back to the first
		/// used type 1 symbol marked for display, then to any used type 1 symbol. The result is
		/// saved back to preferences so Init2 can restore it.
		/// </summary>
		public WebChartPage()
		{
			InitializeComponent();

			ChartViewModel.ChartPage = this;
			VertexAppManager.Instance.WebChartPage = this;

			// Chart trading is on only when the saved preference equals "true" in any letter case.
			// A missing or different value turns off line drawing and the trading cells.
			ChartViewModel.EnableDrawing = string.Equals(App.ReadPreferences("IsChartTradingEnabled"), "true", StringComparison.OrdinalIgnoreCase);

			var SymbolID = App.ReadPreferences("ChartSymbol");
			MWSymbol SelectedSymbol;

			// The saved id is compared as a string against each symbol's Id.ToString(). A saved
			// symbol that is no longer IsUsed is treated as not found.
			if (string.IsNullOrEmpty(SymbolID))
				SelectedSymbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Type == 1 && x.IsDisplay && x.IsUsed);
			else
				SelectedSymbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Id.ToString() == SymbolID && x.IsUsed);

			// A saved id that no longer matches drops to the same display-based choice as when no
			// id was saved.
			if (SelectedSymbol == null)
				SelectedSymbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Type == 1 && x.IsDisplay && x.IsUsed);

			// Last fallback: drops the IsDisplay requirement, so any used type 1 symbol qualifies.
			if (SelectedSymbol == null)
				SelectedSymbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Type == 1 && x.IsUsed);

			// With no candidate, the constructor returns before preferences are saved and
			// ChartSymbol stays null. Init then loads the chart with symbol=N/A, and
			// SetChartHistory answers that name with an empty JSON list.
			if (SelectedSymbol == null)
			{
				SymbolName = "N/A";
				return;
			}

			SymbolName = SelectedSymbol.Name;
			ChartSymbol = SelectedSymbol;
			// Both the id and the name are persisted; Init2 reads them back from these two keys.
			App.SavePreferences("ChartSymbol", SelectedSymbol.Id.ToString());


			App.SavePreferences("ChartSymbolName", SymbolName);
		}

		/// <summary>
		/// Maps the numeric ServerGmt offset to a time zone database name for the chart URL's
		/// timezone parameter. The switch matches exact values, so fractional offsets need their
		/// own cases. For example, 5.5 yields "Asia/Kolkata", and 3.5 yields "Asia/Tehran". Any
		/// offset not listed, such as -1 or 12, falls to the default, which returns the same name
		/// as the +2 case.
		/// </summary>
		private string GetGMTString()
		{
			switch (VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt)
			{
				case -10:
					return "Pacific/Honolulu";
				case -8:
					return "America/Los_Angeles";
				case -7:
					return "America/Phoenix";
				case -6:
					return "America/Chicago";
				case -5:
					return "America/New_York";
				case -4:
					return "America/Caracas";
				case -3:
					return "America/Argentina/Buenos_Aires";
				case -2:
					return "America/Sao_Paulo";
				case 0:
					return "Europe/London";
				case 1:
					return "Europe/Zurich";
				case 2:
					return "Asia/Jerusalem";
				case 3:
					return "Asia/Riyadh";
				case 3.5:
					return "Asia/Tehran";
				case 4:
					return "Asia/Dubai";
				case 5:
					return "Asia/Ashkhabad";
				case 5.5:
					return "Asia/Kolkata";
				case 6:
					return "Asia/Almaty";
				case 7:
					return "Asia/Bangkok";
				case 8:
					return "Asia/Hong_Kong";
				case 9:
					return "Asia/Tokyo";
				case 10:
					return "Australia/Brisbane";
				case 10.5:
					return "Australia/Adelaide";
				case 11:
					return "Australia/Sydney";
				case 13:
					return "Pacific/Auckland";
				case 13.45:
					return "Pacific/Chatham";
				default:
					return "Asia/Jerusalem";
			}
		}

		/// <summary>
		/// Uses the given symbol directly, with no fallback chain; a null argument throws at
		/// Symbol.Name. Only SymbolName and the two preferences are set here, not ChartSymbol.
		/// </summary>
		public WebChartPage(MWSymbol Symbol)
		{
			InitializeComponent();

			ChartViewModel.ChartPage = this;
			VertexAppManager.Instance.WebChartPage = this;

			ChartViewModel.EnableDrawing = string.Equals(App.ReadPreferences("IsChartTradingEnabled"), "true", StringComparison.OrdinalIgnoreCase);

			SymbolName = Symbol.Name;
			App.SavePreferences("ChartSymbol", Symbol.Id.ToString());
			App.SavePreferences("ChartSymbolName", SymbolName);
		}
		/// <summary>
		/// Replaces the page Content with a fresh zero-spacing stack on the main thread. The stack
		/// holds the web view and, when chart trading is enabled, a ChartTradingCells row below it.
		/// Init and Init2 both call it, and each call re-parents hybridWebView into a new stack.
		/// Because the work is queued with BeginInvoke, it may run after the caller returns.
		/// </summary>
		public void DrawGUI()
		{
			MainThread.BeginInvokeOnMainThread(() =>
			{
				var stackPanel = new StackLayout();
				Content = stackPanel;
				stackPanel.Spacing = 0;
				stackPanel.Margin = 0;

				// Overrides the margin just set with an explicit zero Thickness; the result is the
				// same zero margin.
				stackPanel.Margin = new Thickness(0);

				stackPanel.Children.Add(hybridWebView);

				// EnableDrawing is read at the moment the layout is built, so a later change takes
				// effect only on the next DrawGUI.
				if (ChartViewModel.EnableDrawing)
					stackPanel.Children.Add(new ChartTradingCells());

				stackPanel.HorizontalOptions = LayoutOptions.FillAndExpand;
				stackPanel.VerticalOptions = LayoutOptions.FillAndExpand;
			});
		}
		/// <summary>
		/// Posts the save request before the base handler runs, so the message goes out while the
		/// page is still being torn down.
		/// </summary>
		protected override void OnDisappearing()
		{
			SaveChart();
			base.OnDisappearing();
		}

		/// <summary>
		/// Builds a message whose ticketId is the literal "ticketId", because no real ticket
		/// applies. The action field carries ActionEnum.SaveChart, whose value is 4.
		/// </summary>
		public void SaveChart()
		{
			var data = new ChartOrderData()
			{
				ticketId = "ticketId",
				action = (int)ActionEnum.SaveChart
			};

			// Every chart command in this class uses this "callback" message with a JSON payload,
			// with this page as the sender.
			MessagingCenter.Send(this, "callback", Newtonsoft.Json.JsonConvert.SerializeObject(data));
		}
		/// <summary>
		/// Calls Init on every appearance, and the initialized flag keeps the setup from repeating
		/// after the first one.
		/// </summary>
		protected override void OnAppearing()
		{
			base.OnAppearing();

			Init();
		}
		/// <summary>
		/// Builds the chart URL, hooks the JS callback, lays out the page and subscribes to the
		/// position and pending-order collections. All of this happens only on the first call. The
		/// subscriptions are made here and not in Init2, so a page set up only through Init2 gets
		/// no line updates from collection events.
		/// </summary>
		public void Init()
		{
			if (!initialized)
			{
				string MyTheme;
				if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
					MyTheme = "dark";
				else
					MyTheme = "light";

				string MyLanguage;
				// Only Arabic is passed through; every other selected language falls back to "en".
				if (VertexAppManager.Instance.SelectedLanguage.ToLower() == "ar")
					MyLanguage = VertexAppManager.Instance.SelectedLanguage.ToLower();
				else
					MyLanguage = "en";

				// Gives the web view a reference back to this page. This is done before the Uri is
				// set.
				hybridWebView.WebChartPage = this;
				// Example: with SymbolName "ABC", ServerGmt 0 and a dark system theme, this gives
				// "index.html?symbol=ABC&timezone=Europe/London&theme=dark&lang=en". The values
				// are concatenated as they are, without escaping.
				hybridWebView.Uri = "index.html?symbol=" + SymbolName + "&timezone=" + GetGMTString() + "&theme=" + MyTheme + "&lang=" + MyLanguage;
				// Any string the page script sends back is routed to CallbackFromJS.
				hybridWebView.RegisterAction(data => CallbackFromJS(data));

				hybridWebView.VerticalOptions = LayoutOptions.FillAndExpand;
				hybridWebView.HorizontalOptions = LayoutOptions.FillAndExpand;

				DrawGUI();

				// These handlers turn buffer changes into line add, remove or clear messages while
				// chart trading is enabled.
				VertexAppManager.Instance.DataBuffer.PositionsBuffer.CollectionChanged += PositionsBuffers_CollectionChanged;
				VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.CollectionChanged += PendingOrdersBuffer_CollectionChanged;
				initialized = true;
			}
		}
		/// <summary>
		/// Rebuilds the chart URL with an extra interval parameter and lays the page out again.
		/// Unlike Init, it runs every time it is called and does not subscribe to collection
		/// events. It requires the "ChartSymbol" preference to hold a numeric id present in
		/// SymbolsBuffer. Otherwise long.Parse throws, or ChartSymbol stays null and
		/// ChartSymbol.Name throws.
		/// </summary>
		public void Init2(string interval)
		{
			initialized = true;

			string MyTheme;
			if (Xamarin.Forms.Application.Current.RequestedTheme == OSAppTheme.Dark)
				MyTheme = "dark";
			else
				MyTheme = "light";

			string MyLanguage;
			if (VertexAppManager.Instance.SelectedLanguage.ToLower() == "ar")
				MyLanguage = "ar";
			else
				MyLanguage = "en";

			// SymbolName is refreshed from preferences, but the URL below uses ChartSymbol.Name
			// from the buffer lookup.
			SymbolName = App.ReadPreferences("ChartSymbolName");
			var symbolId = App.ReadPreferences("ChartSymbol");
			VertexAppManager.Instance.DataBuffer.SymbolsBuffer.TryGetValue(long.Parse(symbolId), out ChartSymbol);

			hybridWebView.WebChartPage = this;

			hybridWebView.Uri = "index.html?symbol=" + ChartSymbol.Name + "&timezone=" + GetGMTString() + "&theme=" + MyTheme + "&lang=" + MyLanguage + "&interval=" + interval;
			hybridWebView.RegisterAction(data => CallbackFromJS(data));

			hybridWebView.VerticalOptions = LayoutOptions.FillAndExpand;
			hybridWebView.HorizontalOptions = LayoutOptions.FillAndExpand;
			DrawGUI();
		}

		/// <summary>
		/// Switches the chart to another symbol. A null symbol is ignored. The same symbol object
		/// is skipped only when ForceRebuild is false; with the default true, a reselect is always
		/// messaged. Only the id preference is updated here, not "ChartSymbolName".
		/// </summary>
		public void SetSymbol(MWSymbol Symbol, bool ForceRebuild = true)
		{
			if (Symbol == null)
				return;

			// The comparison is by reference, so a different MWSymbol instance with the same id
			// still counts as a change.
			if (ChartViewModel.Symbol != null && ChartViewModel.Symbol == Symbol && !ForceRebuild)
				return;

			App.SavePreferences("ChartSymbol", Symbol.Id.ToString());

			SymbolName = Symbol.Name;

			// Resets the line cap counter for the new symbol; DrawnLines is left as it is.
			LinesCount = 0;


			// The payload is the symbol name serialized as a JSON string, for example "\"ABC\"",
			// and not a ChartOrderData object.
			if (initialized == true)
				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(Symbol.Name));
		}
		/// <summary>
		/// Resolves to null when the binding context is not a WebChartViewModel. Both constructors
		/// dereference it right after InitializeComponent, so by then the binding context must
		/// already be a WebChartViewModel.
		/// </summary>
		public WebChartViewModel ChartViewModel => BindingContext as WebChartViewModel;

		/// <summary>
		/// Mirrors pending-order changes as chart lines when trading from the chart is enabled. Add
		/// and Remove look only at the first item of the event. Reset clears every line but leaves
		/// LinesCount and DrawnLines unchanged.
		/// </summary>
		void PendingOrdersBuffer_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (!ChartViewModel.EnableDrawing)
				return;

			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				// The cap applies to whole add events. Only the open-price line increments the
				// counter, so SL and TP lines added below do not use up slots.
				if (LinesCount >= 20) return;
				PendingOrder pos = new PendingOrder();
				pos = (PendingOrder)e.NewItems[0];

				// Market, close and "DL" entries get no line, and orders for a symbol other than
				// the one shown are matched by name and skipped. A null view-model symbol also
				// stops the handler here.
				if (pos.TransType == "Market Order" || pos.TransType == "Close" || pos.TransType == "DL" || ChartViewModel.Symbol == null || pos.OrderSymbol.Name != ChartViewModel.Symbol.Name)
					return;

				// An order with a non-zero open price is drawn as one line in its own color and
				// the handler returns. Its SL and TP are not drawn here.
				if (pos.OpenPrice != 0)
				{
					ChartOrderData data = new ChartOrderData()
					{
						ticketId = pos.Id.ToString(),
						action = (int)ActionEnum.Add,
						type = (int)TypeEnum.Order,
						price = pos.OpenPrice,
						text = String.Format("{0} #{1}", pos.ChartOrderDesc, pos.Id),
						color = GetHexString(pos.ChartColor)

					};
					LinesCount++;

					MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
					return;
				}
				else if (pos.Sl != 0)
				{
					ChartOrderData data = new ChartOrderData()
					{
						ticketId = "SL-" + pos.Id.ToString(),
						action = (int)ActionEnum.Add,
						type = (int)TypeEnum.Order,
						price = pos.Sl,
						text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("STOPLOSS") + " " + LocalizationResourceManager.Current.GetValue("At") + " " + pos.Sl + " #" + pos.Id),
						color = "#008080",
					};

					MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
				}
				// This is a separate if and not an else, so an order with both SL and TP gets two
				// lines. Because of the return above, it never runs for an order with an open
				// price.
				if (pos.Tp != 0)
				{
					ChartOrderData data = new ChartOrderData()
					{
						ticketId = "TP-" + pos.Id.ToString(),
						action = (int)ActionEnum.Add,
						type = (int)TypeEnum.Order,
						price = pos.Tp,
						text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("TAKEPROFIT") + " " + LocalizationResourceManager.Current.GetValue("At") + " " + pos.Tp + " #" + pos.Id),
						color = "#097C08",
					};

					MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
				}
			}
			else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				// Removal repeats the same filters, so an order for another symbol sends no remove
				// message.
				var pos = new PendingOrder();
				pos = (PendingOrder)e.OldItems[0];

				if (pos.TransType == "Market Order" || pos.TransType == "Close" || pos.TransType == "DL" || ChartViewModel.Symbol == null || pos.OrderSymbol.Name != ChartViewModel.Symbol.Name)
					return;

				// Open-price orders remove their single line. The counter is decremented only if
				// SyncOrderPos had recorded the id.
				if (pos.OpenPrice != 0)
				{
					ChartOrderData data = new ChartOrderData()
					{
						ticketId = pos.Id.ToString(),
						action = (int)ActionEnum.Remove,
						type = (int)TypeEnum.Order,
						price = pos.OpenPrice,
						text = String.Format("{0} #{1}", pos.ChartOrderDesc, pos.Id),
						color = GetHexString(pos.ChartColor)
					};
					var line = DrawnLines.FirstOrDefault(a => a == pos.Id.ToString());
					if (line != null)
					{
						DrawnLines.Remove(line);
						LinesCount--;
					}

					MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
				}
				else
				{
					ChartOrderData data = new ChartOrderData()
					{
						ticketId = "SL-" + pos.Id.ToString(),
						action = (int)ActionEnum.Remove,
						type = (int)TypeEnum.Order,
						price = pos.Sl,
						text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("STOPLOSS") + " " + LocalizationResourceManager.Current.GetValue("At") + " " + pos.FormattedStopLoss + " #" + pos.Id),
						color = "#008080",
					};

					MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));

					data = new ChartOrderData()
					{
						ticketId = "TP-" + pos.Id.ToString(),
						action = (int)ActionEnum.Remove,
						type = (int)TypeEnum.Order,
						price = pos.Tp,
						text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("TAKEPROFIT") + " " + LocalizationResourceManager.Current.GetValue("At") + "  " + pos.FormattedTakeProfit + " #" + pos.Id),
						color = "#097C08",
					};

					// The lookup uses the plain id, the same key SyncOrderPos records for SL and
					// TP legs. One removal takes out one of possibly two entries.
					var line = DrawnLines.FirstOrDefault(a => a == pos.Id.ToString());
					if (line != null)
					{
						DrawnLines.Remove(line);
						LinesCount--;
					}

					MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
				}
			}
			else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
			{
				ChartOrderData data = new ChartOrderData()
				{
					ticketId = "ticketId",
					action = (int)ActionEnum.RemoveAll
				};

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
			}
		}

		/// <summary>
		/// Mirrors open-position changes as chart lines. Adds are filtered by SymbolId against the
		/// shown symbol and capped at 20. Removes are sent for any position without a symbol check.
		/// A Reset clears the chart and, unlike the pending-order handler, also resets DrawnLines
		/// and LinesCount.
		/// </summary>
		void PositionsBuffers_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (!ChartViewModel.EnableDrawing)
				return;

			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				// Checked before the symbol filter, so with 20 lines counted no position line is
				// added for any symbol.
				if (LinesCount >= 20) return;
				OpenPosition pos = new OpenPosition();
				pos = (OpenPosition)e.NewItems[0];

				// Positions are matched by numeric id here, while the pending-order handler
				// matches by name.
				if (ChartViewModel.Symbol == null || pos.SymbolId != ChartViewModel.Symbol.Id)
					return;

				ChartOrderData data = new ChartOrderData()
				{
					ticketId = pos.Id.ToString(),
					action = (int)ActionEnum.Add,
					type = (int)TypeEnum.Position,
					price = pos.OpenPrice,
					text = String.Format("{0} #{1}", pos.ChartPosDesc, pos.Id),
					color = GetHexString(pos.ChartColor)
				};
				LinesCount++;

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
			}
			else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				// No symbol filter is applied. A position on another symbol still sends a remove
				// message, with a ticket id the chart may not have drawn.
				var pos = new OpenPosition();
				pos = (OpenPosition)e.OldItems[0];

				ChartOrderData data = new ChartOrderData()
				{
					ticketId = pos.Id.ToString(),
					action = (int)ActionEnum.Remove,
					type = (int)TypeEnum.Position,
					price = pos.OpenPrice,
					text = String.Format("{0} #{1}", pos.ChartPosDesc, pos.Id),
					color = GetHexString(pos.ChartColor)
				};

				var line = DrawnLines.FirstOrDefault(a => a == pos.Id.ToString());
				if (line != null)
				{
					DrawnLines.Remove(line);
					LinesCount--;
				}

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
			}
			else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Reset)
			{
				ChartOrderData data = new ChartOrderData()
				{
					ticketId = "ticketId",
					action = (int)ActionEnum.RemoveAll
				};

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));

				// Starts a new list and zeroes the counter so that a later SyncOrderPos begins
				// counting from zero.
				DrawnLines = new List<string>();
				LinesCount = 0;
			}
		}
		/// <summary>
		/// Returns 10 raised to the absolute PipLocation as a string. For example, PipLocation -4
		/// gives Math.Pow(10, 4) = 10000, returned as "10000". The name match ignores letter case
		/// through ToUpper. An unknown name returns "0".
		/// </summary>
		public string SetPIP(string symbolName)
		{
			var symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Name.ToUpper() == symbolName.ToUpper());
			if (symbol != null)
				return (System.Math.Pow(10, System.Math.Abs(symbol.PipLocation)) * 1).ToString();
			else return "0";
		}
		/// <summary>
		/// Loads history bars for the chart. The request string is split on "#*#" into symbol name,
		/// end time, start time and a flag; both times are unix seconds. It returns the history
		/// JSON, an empty JSON list for "N/A", or an empty string on any failure, including missing
		/// fields or unparsable numbers. The calling thread is blocked while the view model loads.
		/// </summary>
		public string SetChartHistory(string data, string resolution)
		{
			try
			{
				#region VStock
				// Field order is [0] symbol, [1] end time, [2] start time, [3] flag. With fewer
				// than four fields the index throws, and the catch returns "".
				var _data = data.Split(new[] { "#*#" }, StringSplitOptions.None);
				var symbolName = _data[0];
				var TimeStamp = _data[2];
				var To_date = _data[1];
				var From_date = _data[3];

				// Each unix time is shifted by ServerGmt hours given in minutes. For example,
				// ServerGmt 3.5 gives (int)(3.5 * 60) = 210, so 210 minutes are added before
				// formatting as "dd/MM/yyyy HH:mm".
				var LocalTo_time = DateTimeOffset.FromUnixTimeSeconds(long.Parse(TimeStamp));
				LocalTo_time = LocalTo_time.AddMinutes((int)(VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt * 60));
				TimeStamp = LocalTo_time.ToString("dd/MM/yyyy HH:mm");

				LocalTo_time = DateTimeOffset.FromUnixTimeSeconds(long.Parse(To_date));
				LocalTo_time = LocalTo_time.AddMinutes((int)(VertexAppManager.Instance.DataBuffer.GlobalsBuffer.ServerGmt * 60));
				To_date = LocalTo_time.ToString("dd/MM/yyyy HH:mm");

				// Checked after the dates are parsed, so a malformed "N/A" request still falls
				// into the catch and returns "".
				if (symbolName == "N/A")
					return JsonConvert.SerializeObject(new List<SyneTro.ChartData>());

				// Maps chart resolutions to interval codes: "1" gives 1 and "5" gives 2, through
				// "1M" giving 9. For example, "240" gives 6. Any other string, such as "2" or
				// "1H", is loaded as code 1.
				int intervalSelected;
				switch (resolution)
				{
					case "1":
						intervalSelected = 1;
						break;
					case "5":
						intervalSelected = 2;
						break;
					case "15":
						intervalSelected = 3;
						break;
					case "30":
						intervalSelected = 4;
						break;
					case "60":
						intervalSelected = 5;
						break;
					case "240":
						intervalSelected = 6;
						break;
					case "1D":
						intervalSelected = 7;
						break;
					case "1W":
						intervalSelected = 8;
						break;
					case "1M":
						intervalSelected = 9;
						break;
					default:
						intervalSelected = 1;
						break;
				}


				// The new source must exist before LoadData starts, because the result is read
				// from it at the end of this method.
				tcs = new TaskCompletionSource<string>();

				// Unlike SetSymbolSearchData, this lookup also ignores letter case and requires
				// IsVisible and IsUsed.
				var symbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => string.Equals(x.Name, symbolName, StringComparison.OrdinalIgnoreCase) && x.IsVisible && x.IsUsed);


				// For an unknown or hidden symbol, the view model gets a placeholder "N/A" symbol
				// that is not visible, a journal entry is written, and an empty string is
				// returned. The handler on any earlier symbol is not detached in this branch.
				if (symbol == null)
				{
					ChartViewModel.Symbol = new MWSymbol();
					ChartViewModel.Symbol.Name = "N/A";
					ChartViewModel.Symbol.IsVisible = false;
					App.SaveInJournal($"Invalid Symbol Name for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return "";
				}

				App.SavePreferences("ChartSymbol", symbol.Id.ToString());

				if (ChartViewModel.Symbol != null)
				{
					// A flag of "1" detaches the price handler and clears the current symbol. The
					// block below then reattaches a symbol and asks for a fresh half tick.
					if (From_date.Equals("1"))
					{
						ChartViewModel.Symbol.PropertyChanged -= SymbolPricesChanged;
						ChartViewModel.Symbol = null;
					}
				}

				bool getHalfTick = false;
				// A symbol is attached, with its handler subscribed once, only when none is set.
				// Later pages of the same symbol therefore keep the existing live-bar subscription
				// and load without the half tick.
				if (ChartViewModel.Symbol == null)
				{
					getHalfTick = true;
					ChartViewModel.Symbol = symbol;
					ChartViewModel.Symbol.PropertyChanged += SymbolPricesChanged;
				}

				string endDate = To_date;
				string startDate = TimeStamp;
				// Returns "" when either connection flag is false. By this point the preference is
				// saved and a symbol may already be attached.
				if (!VertexAppManager.Instance.ClientService.IsConnectedToServer || !VertexAppManager.Instance.ClientService.IsConnected)
					return "";
				GetHalfTick = getHalfTick;
				ChartViewModel.LoadData(symbol, intervalSelected, endDate, startDate, getHalfTick);

				// Blocks the calling thread until the source is completed with the history JSON;
				// nothing in this method sets a timeout.
				return tcs.Task.Result;
				#endregion
			}
			catch (Exception)
			{
				return "";
			}
		}
		/// <summary>
		/// Returns the used, visible type 1 symbols whose name contains the search text, ignoring
		/// letter case, as a JSON list. An empty search string matches every such symbol. The early
		/// exit needs both a lost server connection and a busy client; either condition alone still
		/// returns results.
		/// </summary>
		public string SetSymbolSearchData(string searchStr)
		{
			if (!VertexAppManager.Instance.ClientService.IsConnectedToServer && VertexAppManager.Instance.ClientService.IsBusy)
				return "";

			var FilteredSymbols = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.Where(x => x.Name.ToUpper().Contains(searchStr.ToUpper()) && x.IsUsed && x.IsVisible && x.Type == 1).ToList();
			var ToSend = new List<SymbolSearchData>();
			foreach (var sym in FilteredSymbols)
			{
				var symbol = new SymbolSearchData();
				symbol.symbol = sym.Name;
				symbol.full_name = sym.Name;
				symbol.description = sym.SymbolDesc;
				symbol.ticker = "";
				symbol.exchange = "";

				// The result's type field carries the parent symbol's name, or "" when no symbol
				// has the ParentId. Ticker and exchange are always empty strings.
				var parentSymbol = VertexAppManager.Instance.DataBuffer.SymbolsBuffer.Values.FirstOrDefault(x => x.Id == sym.ParentId);
				if (parentSymbol == null)
					symbol.type = "";
				else
					symbol.type = parentSymbol.Name;

				ToSend.Add(symbol);
			}

			return JsonConvert.SerializeObject(ToSend);
		}

		/// <summary>
		/// Folds the latest Bid into the current half-tick bar. Low takes the minimum, high takes
		/// the maximum, and close takes the bid. For example, low 1.10, high 1.12 and bid 1.13 give
		/// high 1.13 and close 1.13, with low unchanged. It does nothing when there is no symbol or
		/// no half tick. Exceptions are passed to TrackError, not rethrown.
		/// </summary>
		public void SetLiveBar()
		{
			try
			{
				if (ChartViewModel.Symbol == null)
					return;

				if (ChartViewModel.Symbol.ChartHalfTick != null)
				{
					var newClose = ChartViewModel.Symbol.Bid;

					if (newClose < ChartViewModel.Symbol.ChartHalfTick.low)
						ChartViewModel.Symbol.ChartHalfTick.low = newClose;

					if (newClose > ChartViewModel.Symbol.ChartHalfTick.high)
						ChartViewModel.Symbol.ChartHalfTick.high = newClose;

					ChartViewModel.Symbol.ChartHalfTick.close = newClose;
				}
			}
			catch (Exception ex)
			{
				VertexAppManager.Instance.TrackError(ex);
			}
		}

		/// <summary>
		/// Serializes the current half-tick bar. It returns "" when there is no client service, no
		/// symbol, or the client is both disconnected and busy. A symbol with no half tick yields
		/// the JSON text "null".
		/// </summary>
		public string GetLiveBar()
		{
			if (VertexAppManager.Instance.ClientService == null)
				return "";

			if (!VertexAppManager.Instance.ClientService.IsConnectedToServer && VertexAppManager.Instance.ClientService.IsBusy)
				return "";

			if (ChartViewModel.Symbol == null)
				return "";

			return JsonConvert.SerializeObject(ChartViewModel.Symbol.ChartHalfTick);
		}

		/// <summary>
		/// Returns the same serialized half tick as GetLiveBar without checking for a null
		/// view-model symbol. Any exception, including that null case, ends in the catch, which
		/// returns "".
		/// </summary>
		public string SetSingleBar(string symbolName, long refreshTime)
		{
			try
			{
				if (VertexAppManager.Instance.ClientService == null)
					return "";

				if (!VertexAppManager.Instance.ClientService.IsConnectedToServer && VertexAppManager.Instance.ClientService.IsBusy)
					return "";

				return JsonConvert.SerializeObject(ChartViewModel.Symbol.ChartHalfTick);

			}
			catch (Exception)
			{
				new Exception($"is connected to internet={Connectivity.NetworkAccess}-- is loggedin ={VertexAppManager.Instance.ClientService.IsConnectedToServer}--- is client Service object is null ={VertexAppManager.Instance.ClientService == null}");
				return "";

			}

		}

		/// <summary>
		/// Clearing the half tick makes SetLiveBar skip updates until a new bar object is assigned.
		/// </summary>
		void ResetBarParameteres()
		{
			ChartViewModel.Symbol.ChartHalfTick = null;
		}

		/// <summary>
		/// Converts a Forms color, whose components run from 0 to 1, into an "#RRGGBB" string,
		/// ignoring alpha. Each component is multiplied by 255 and truncated. For example, R 1, G
		/// 0.5 and B 0 give 255, 127 and 0, which is "#FF7F00".
		/// </summary>
		public string GetHexString(Xamarin.Forms.Color color)
		{
			var color1 = (int)(color.R * 255);
			var color2 = (int)(color.G * 255);
			var color3 = (int)(color.B * 255);

			return $"#{color1:X2}{color2:X2}{color3:X2}";
		}
		/// <summary>
		/// Handles a position line dragged to newPrice. The drag becomes a new TP or SL, depending
		/// on the side and whether the price is above or below the open price. The position line is
		/// sent back to its open price first. The resulting SL and TP strings are then validated,
		/// and any failure shows a toast and stops. A position with manage orders goes to
		/// UpdateOrder; otherwise the user confirms a new manage SL/TP.
		/// </summary>
		public void NewSLTPOrder(string ticketId, string newPrice)
		{
			bool isStopLoss = false;

			var Position = VertexAppManager.Instance.DataBuffer.GetOpenPosition(ticketId);

			if (Position == null)
				return;
			var SL = Position.SLValues;
			var TP = Position.TPValues;

			// With side 1, a price above open becomes TP and a price below becomes SL; side -1
			// reverses this. For example, side 1 with open 1.2000 and newPrice 1.1950 sets SL. A
			// price equal to the open changes neither value and leaves isStopLoss false.
			if (Position.BuySell == 1)
			{
				if (decimal.Parse(newPrice) > Position.OpenPrice)
				{
					TP = newPrice;
					isStopLoss = false;
				}
				else if (decimal.Parse(newPrice) < Position.OpenPrice)
				{
					SL = newPrice;
					isStopLoss = true;
				}
			}
			else if (Position.BuySell == -1)
			{
				if (decimal.Parse(newPrice) > Position.OpenPrice)
				{
					SL = newPrice;
					isStopLoss = true;
				}
				else if (decimal.Parse(newPrice) < Position.OpenPrice)
				{
					TP = newPrice;
					isStopLoss = false;
				}
			}

			// Re-adds the position line at OpenPrice so the dragged line snaps back, whatever the
			// validation below decides.
			ChartOrderData data = new ChartOrderData()
			{
				ticketId = Position.Id.ToString(),
				action = (int)ActionEnum.Add,
				type = (int)TypeEnum.Position,
				price = Position.OpenPrice,
				text = String.Format("{0} #{1}", Position.ChartPosDesc, Position.Id),
				color = GetHexString(Position.ChartColor)
			};

			MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));

			#region setOffsets

			#region OrderManage
			if (string.IsNullOrEmpty(TP))
				TP = "";
			else
			{
				// A comma marks more than one manage value on the position. Dragging cannot change
				// these, so the method stops.
				if (TP.Contains(","))
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("CantPlacePartialFromChart"), true);
					App.SaveInJournal($"Can't place a new partial manage from chart for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return;
				}
				// Prices must be an exact multiple of PipValue * TickPip. For example, with step
				// 0.0001 * 5 = 0.0005, the value 1.1003 leaves a remainder of 0.0003 and is
				// rejected, while 1.1005 passes. The existing, undragged value is checked as well.
				if ((decimal.Parse(TP, NumberStyles.Float)) % (Position.PosSymbol.PipValue * Position.PosSymbol.TickPip) != 0)
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("TPMustMulOf") + string.Format(" {0}", Position.PosSymbol.PipValue * Position.PosSymbol.TickPip), true);
					App.SaveInJournal($"TP must be multiplication of {Position.PosSymbol.PipValue * Position.PosSymbol.TickPip} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return;
				}

				// A TP on side -1 must be below AskWithSpread minus the limit offset, and on side
				// 1 above BidWithSpread plus that offset.
				if (Position.BuySell == -1 && decimal.Parse(TP, NumberStyles.Float) >= (Position.PosSymbol.AskWithSpread - Position.PosSymbol.LimitOffsetValue))
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPrice"), true);
					App.SaveInJournal($"Invalid Price for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return;

				}
				else if (Position.BuySell == 1 && decimal.Parse(TP, NumberStyles.Float) <= (Position.PosSymbol.BidWithSpread + Position.PosSymbol.LimitOffsetValue))
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPrice"), true);
					App.SaveInJournal($"Invalid Price for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return;
				}
			}
			if (string.IsNullOrEmpty(SL))
				SL = "";
			else
			{
				if (SL.Contains(","))
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("PossitionManages"), true);
					App.SaveInJournal($"Position managed partially can't update by draging position line for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return;
				}
				if ((decimal.Parse(SL, NumberStyles.Float)) % (Position.PosSymbol.PipValue * Position.PosSymbol.TickPip) != 0)
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("SLMustMulOf") + string.Format(" {0}", Position.PosSymbol.PipValue * Position.PosSymbol.TickPip), true);
					App.SaveInJournal($"SL must be multiplication of {Position.PosSymbol.PipValue * Position.PosSymbol.TickPip} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return;
				}

				// An SL on side -1 must be above AskWithSpread plus the stop offset, and on side 1
				// below BidWithSpread minus that offset.
				if (Position.BuySell == -1 && decimal.Parse(SL, NumberStyles.Float) <= (Position.PosSymbol.AskWithSpread + Position.PosSymbol.StopOffsetValue))
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPrice"), true);
					App.SaveInJournal($"Invalid Price for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return;
				}
				else if (Position.BuySell == 1 && decimal.Parse(SL, NumberStyles.Float) >= (Position.PosSymbol.BidWithSpread - Position.PosSymbol.StopOffsetValue))
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPrice"), true);
					App.SaveInJournal($"Invalid Price for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
					return;
				}
			}
			#endregion
			#endregion

			// With existing manage orders, the drag is redirected to the first one as an "SL-" or
			// "TP-" ticket, and UpdateOrder repeats the validation for it.
			if (Position.ManageOrders != null && Position.ManageOrders.Count > 0)
			{
				ticketId = isStopLoss ? "SL-" + Position.ManageOrders[0].Id.ToString() : "TP-" + Position.ManageOrders[0].Id.ToString();
				UpdateOrder(ticketId, newPrice);
			}
			else
			{
				// The confirm dialog runs on a worker task without being awaited, so this method
				// returns before the user answers. Both TP and SL are sent, with "" for an unset
				// one.
				Task.Run(async () =>
				{
					if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync($"{LocalizationResourceManager.Current.GetValue("ManageOrder")} #{Position.Id} {LocalizationResourceManager.Current.GetValue("At")} {newPrice}?", LocalizationResourceManager.Current.GetValue("ManageOrder"), LocalizationResourceManager.Current.GetValue("Yes"), LocalizationResourceManager.Current.GetValue("No")))
					{
						VertexAppManager.Instance.ClientService.NewManageSLTP(Position.Id.ToString(), Position.PosSymbol.Id.ToString(), Position.Amount.ToString(), TP, SL, Position.PosSymbol.LastQuoteTime);
					}
				});
			}
		}
		/// <summary>
		/// Handles a dragged order line. An id with "-" is an "SL-" or "TP-" manage leg; any other
		/// id is a pending order's open-price line. Each branch validates the new price and, on
		/// failure, redraws the line at its stored price. It then asks for confirmation and sends
		/// the update on a worker task. Exceptions raised before that task starts are passed to
		/// TrackError.
		/// </summary>
		public void UpdateOrder(string ticketId, string newPrice)
		{
			try
			{
				if (ticketId.Contains("-"))
				{
					// Only the dragged leg takes newPrice. The other leg keeps the order's stored
					// value as a decimal string, which is "0" when unset.
					var isSL = ticketId.Contains("SL-") ? true : false;

					var order = VertexAppManager.Instance.DataBuffer.GetOrder(ticketId.Split('-')[1]);
					var TP = isSL ? order.Tp.ToString() : newPrice;
					var SL = isSL ? newPrice : order.Sl.ToString();
					var Amount = order.Amount.ToString();

					#region Validations
					// Rejects the update when the order's own amount is outside the symbol's
					// per-deal limits.
					if (decimal.Parse(Amount, NumberStyles.Float) < order.OrderSymbol.MinAmountPerDeal || decimal.Parse(Amount) > order.OrderSymbol.MaxAmountPerDeal)
					{
						App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidAmount"), true);
						App.SaveInJournal($"Cannot place order, invalid Amount for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
						ReturnSLTPOrder(order, ticketId);

						return;
					}
					// Both strings come from ToString or the dragged price, so this check applies
					// only to empty strings.
					if (string.IsNullOrEmpty(TP) & string.IsNullOrEmpty(SL))
					{
						App.ToastMSG(LocalizationResourceManager.Current.GetValue("SLTPEmpty"), true);
						App.SaveInJournal($"SL & TP are empty for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
						ReturnSLTPOrder(order, ticketId);

						return;
					}
					#region setOffsets

					#region OrderManage
					if (string.IsNullOrEmpty(TP))
						TP = "";
					else
					{
						// Comma rejections return without redrawing, so the dragged line stays
						// where it was dropped.
						if (TP.Contains(","))
						{
							App.ToastMSG(LocalizationResourceManager.Current.GetValue("PossitionManages"), true);
							App.SaveInJournal($"Position managed partially can't update by draging position line for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
							return;
						}
						if ((decimal.Parse(TP, NumberStyles.Float)) % (order.OrderSymbol.PipValue * order.OrderSymbol.TickPip) != 0)
						{
							App.ToastMSG(LocalizationResourceManager.Current.GetValue("TPMustMulOf") + string.Format(" {0}", order.OrderSymbol.PipValue * order.OrderSymbol.TickPip), true);
							App.SaveInJournal($"TP must be multiplication of {order.OrderSymbol.PipValue * order.OrderSymbol.TickPip} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
							ReturnSLTPOrder(order, ticketId);

							return;
						}

						if (order.ManagedPosition.BuySell == -1 && decimal.Parse(TP, NumberStyles.Float) >= (order.OrderSymbol.AskWithSpread - order.OrderSymbol.LimitOffsetValue))
						{
							App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPrice"), true);
							App.SaveInJournal($"Invalid Price for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
							ReturnSLTPOrder(order, ticketId);

							return;
						}
						else if (order.ManagedPosition.BuySell == 1 && TP != "0" && decimal.Parse(TP, NumberStyles.Float) <= (order.OrderSymbol.BidWithSpread + order.OrderSymbol.LimitOffsetValue))
						{
							App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPrice"), true);
							App.SaveInJournal($"Invalid Price for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
							ReturnSLTPOrder(order, ticketId);

							return;
						}
					}
					if (string.IsNullOrEmpty(SL))
						SL = "";
					else
					{
						if (SL.Contains(","))
						{
							App.ToastMSG(LocalizationResourceManager.Current.GetValue("PossitionManages"), true);
							App.SaveInJournal($"Position managed partially can't update by draging position line for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
							return;
						}
						if ((decimal.Parse(SL, NumberStyles.Float)) % (order.OrderSymbol.PipValue * order.OrderSymbol.TickPip) != 0)
						{
							App.ToastMSG(LocalizationResourceManager.Current.GetValue("SLMustMulOf") + string.Format(" {0}", order.OrderSymbol.PipValue * order.OrderSymbol.TickPip), true);
							App.SaveInJournal($"SL must be multiplication of {order.OrderSymbol.PipValue * order.OrderSymbol.TickPip} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
							ReturnSLTPOrder(order, ticketId);

							return;
						}

						// The same reasoning applies to SL in the other direction: an unset "0"
						// would fail the side -1 lower bound, so it is exempt there, and it passes
						// the side 1 check on its own.
						if (order.ManagedPosition.BuySell == -1 && SL != "0" && decimal.Parse(SL, NumberStyles.Float) <= (order.OrderSymbol.AskWithSpread + order.OrderSymbol.StopOffsetValue))
						{
							App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPrice"), true);
							App.SaveInJournal($"Invalid Price for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
							ReturnSLTPOrder(order, ticketId);

							return;
						}
						else if (order.ManagedPosition.BuySell == 1 && decimal.Parse(SL, NumberStyles.Float) >= (order.OrderSymbol.BidWithSpread - order.OrderSymbol.StopOffsetValue))
						{
							App.ToastMSG(LocalizationResourceManager.Current.GetValue("InvalidPrice"), true);
							App.SaveInJournal($"Invalid Price for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
							ReturnSLTPOrder(order, ticketId);

							return;
						}
					}
					#endregion
					#endregion
					#endregion

						// The update is sent only after confirmation. The moved leg is then
						// redrawn at its new price under the same "SL-" or "TP-" id. Declining
						// puts the leg back at its stored price.
						Task.Run(async () =>
						{
							if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync($"{LocalizationResourceManager.Current.GetValue("UpdateManageOrder")} #{order.Id} ?", LocalizationResourceManager.Current.GetValue("UpdateManageOrder"), LocalizationResourceManager.Current.GetValue("Yes"), LocalizationResourceManager.Current.GetValue("No")))
							{
								VertexAppManager.Instance.ClientService.UpdateManageSLTP($"{order.Id}", $"{order.Symbol}", Amount, TP, SL, order.OrderSymbol.LastQuoteTime);

								if (isSL)
								{
									var data = new ChartOrderData()
									{
										ticketId = "SL-" + order.Id,
										action = (int)ActionEnum.Add,
										type = (int)TypeEnum.Order,
										price = decimal.Parse(SL),
										text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("STOPLOSS") + " " + LocalizationResourceManager.Current.GetValue("At") + "  " + SL + " #" + order.Id),
										color = "#008080",

									};
									MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
								}
								else
								{
									var data = new ChartOrderData()
									{
										ticketId = "TP-" + order.Id,
										action = (int)ActionEnum.Add,
										type = (int)TypeEnum.Order,
										price = decimal.Parse(TP),
										text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("TAKEPROFIT") + " " + LocalizationResourceManager.Current.GetValue("At") + "  " + TP + " #" + order.Id),
										color = "#097C08",

									};
									MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
								}
							}
							else
							{
								ReturnSLTPOrder(order, ticketId);
							}
						});
				}
				else
				{
					// Pending order branch: newPrice is the order's new open price, and TP and SL
					// keep their stored values, where 0 means unset.
					var Order = VertexAppManager.Instance.DataBuffer.GetOrder(ticketId);
					var TP = Order.Tp.ToString();
					var SL = Order.Sl.ToString();
					var Amount = Order.Amount.ToString();

					decimal DecNewPrice = decimal.Parse(newPrice);
					decimal DecTP = decimal.Parse(TP);
					decimal DecSL = decimal.Parse(SL);

					// Side codes 1 and 2 require TP above newPrice plus the limit offset and SL
					// below newPrice minus the stop offset. Codes -1 and any other code use the
					// reverse. These failures redraw the order silently, without a toast.
					if (Order.BuySell == 1)
					{
						// Code 1 requires the new price below AskWithSpread minus the limit
						// offset. For example, ask 1.2010 with offset 0.0005 accepts only prices
						// below 1.2005.
						if (DecNewPrice >= (Order.OrderSymbol.AskWithSpread - Order.OrderSymbol.LimitOffsetValue))
						{
							ReturnOrder(Order);
							return;
						}

						else if (DecTP != decimal.Zero || DecSL != decimal.Zero)
						{
							if (DecTP != decimal.Zero)
							{
								if (DecTP <= (DecNewPrice + Order.OrderSymbol.LimitOffsetValue))
								{
									ReturnOrder(Order);
									return;
								}
							}
							if (DecSL != decimal.Zero)
							{
								if (DecSL >= (DecNewPrice - Order.OrderSymbol.StopOffsetValue))
								{
									ReturnOrder(Order);
									return;
								}
							}

						}

					}
					else if (Order.BuySell == -1)
					{
						// Code -1 requires the new price above BidWithSpread plus the limit
						// offset.
						if (DecNewPrice <= (Order.OrderSymbol.BidWithSpread + Order.OrderSymbol.LimitOffsetValue))
						{
							ReturnOrder(Order);
							return;
						}
						else if (DecTP != decimal.Zero || DecSL != decimal.Zero)
						{
							if (DecTP != decimal.Zero)
							{
								if (DecTP >= (DecNewPrice - Order.OrderSymbol.LimitOffsetValue))
								{
									ReturnOrder(Order);
									return;
								}
							}
							if (DecSL != decimal.Zero)
							{
								if (DecSL <= (DecNewPrice + Order.OrderSymbol.StopOffsetValue))
								{
									ReturnOrder(Order);
									return;
								}
							}

						}

					}
					else if (Order.BuySell == 2)
					{
						// Code 2 requires the new price above AskWithSpread plus the stop offset.
						if (DecNewPrice <= (Order.OrderSymbol.AskWithSpread + Order.OrderSymbol.StopOffsetValue))
						{
							ReturnOrder(Order);
							return;
						}
						else if (DecTP != decimal.Zero || DecSL != decimal.Zero)
						{
							if (DecTP != decimal.Zero)
							{
								if (DecTP <= (DecNewPrice + Order.OrderSymbol.LimitOffsetValue))
								{
									ReturnOrder(Order);
									return;
								}
							}
							if (DecSL != decimal.Zero)
							{
								if (DecSL >= (DecNewPrice - Order.OrderSymbol.StopOffsetValue))
								{
									ReturnOrder(Order);
									return;
								}
							}

						}

					}
					else
					{
						// Any remaining side code requires the new price below BidWithSpread minus
						// the stop offset.
						if (DecNewPrice >= (Order.OrderSymbol.BidWithSpread - Order.OrderSymbol.StopOffsetValue))
						{
							ReturnOrder(Order);
							return;
						}
						else if (DecTP != decimal.Zero || DecSL != decimal.Zero)
						{
							if (DecTP != decimal.Zero)
							{
								if (DecTP >= (DecNewPrice - Order.OrderSymbol.LimitOffsetValue))
								{
									ReturnOrder(Order);
									return;
								}
							}
							if (DecSL != decimal.Zero)
							{
								if (DecSL <= (DecNewPrice + Order.OrderSymbol.StopOffsetValue))
								{
									ReturnOrder(Order);
									return;
								}
							}
						}
					}

					// After the range checks, the new price, then TP, then SL must each be a
					// multiple of PipValue * TickPip. A zero TP or SL is skipped. The first
					// failure shows a toast and redraws the order.
					if ((DecNewPrice) % (Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip) != 0)
					{
						App.ToastMSG(LocalizationResourceManager.Current.GetValue("AtPriceMustMulOf") + string.Format(" {0}", Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip), true);
						App.SaveInJournal($"At price must be multiplication of {Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

						ReturnOrder(Order);
						return;
					}

					else if ((DecTP != decimal.Zero) && ((DecTP) % (Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip) != 0))
					{
						App.ToastMSG(LocalizationResourceManager.Current.GetValue("TPPriceMust") + string.Format(" {0}", Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip), true);
						App.SaveInJournal($"TP price must be multiplication of {Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

						ReturnOrder(Order);
						return;
					}
					else if ((DecSL != decimal.Zero) && ((DecSL) % (Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip) != 0))
					{
						App.ToastMSG(LocalizationResourceManager.Current.GetValue("SLPriceMust") + string.Format(" {0}", Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip), true);
						App.SaveInJournal($"SL price must be multiplication of {Order.OrderSymbol.PipValue * Order.OrderSymbol.TickPip} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");

						ReturnOrder(Order);
						return;
					}

					// The confirmed update sends the new price with the unchanged stored SL and TP
					// strings. Declining redraws the order at its old price.
					Task.Run(async () =>
					{
						if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current.GetValue("Update") + " " + Order.BuySellDesc + " " + Order.FormattedAmount + " " + Order.OrderSymbol.Name + " " + LocalizationResourceManager.Current.GetValue("At") + " " + newPrice + " " + "?", LocalizationResourceManager.Current.GetValue("UpdateLimitOrder"), LocalizationResourceManager.Current.GetValue("Yes"), LocalizationResourceManager.Current.GetValue("No")))
						{
							VertexAppManager.Instance.ClientService.UpdateLimitOrder(Order.Symbol, Order.Id, Order.BuySell, Amount.ToString(), newPrice, SL.ToString(), TP.ToString(), VertexAppManager.Instance.DataBuffer.LastTickTime, Order.OrderSymbol.LastQuoteTime, "", "");
						}
						else
						{
							ReturnOrder(Order);
						}
					});
				}
			}
			catch (Exception ex)
			{
				VertexAppManager.Instance.TrackError(ex);
			}
		}
		/// <summary>
		/// Re-sends add messages that redraw a pending order at its stored prices after a rejected
		/// or declined change. The rules match the pending-order Add handler: only the open line if
		/// OpenPrice is non-zero, otherwise the SL and/or TP legs. LinesCount is not changed.
		/// </summary>
		void ReturnOrder(PendingOrder pos)
		{
			if (pos.OpenPrice != 0)
			{
				ChartOrderData data = new ChartOrderData()
				{
					ticketId = pos.Id.ToString(),
					action = (int)ActionEnum.Add,
					type = (int)TypeEnum.Order,
					price = pos.OpenPrice,
					text = String.Format("{0} #{1}", pos.ChartOrderDesc, pos.Id),
					color = GetHexString(pos.ChartColor)

				};

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
				return;
			}
			else if (pos.Sl != 0)
			{
				ChartOrderData data = new ChartOrderData()
				{
					ticketId = "SL-" + pos.Id.ToString(),
					action = (int)ActionEnum.Add,
					type = (int)TypeEnum.Order,
					price = pos.Sl,
					text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("STOPLOSS") + " " + LocalizationResourceManager.Current.GetValue("At") + " " + pos.FormattedStopLoss + " #" + pos.Id),
					color = "#008080",
				};

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
			}

			if (pos.Tp != 0)
			{
				ChartOrderData data = new ChartOrderData()
				{
					ticketId = "TP-" + pos.Id.ToString(),
					action = (int)ActionEnum.Add,
					type = (int)TypeEnum.Order,
					price = pos.Tp,
					text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("TAKEPROFIT") + " " + LocalizationResourceManager.Current.GetValue("At") + " " + pos.FormattedTakeProfit + " #" + pos.Id),
					color = "#097C08",
				};

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
			}
		}
		/// <summary>
		/// Redraws only the dragged manage leg at its stored price. Any ticket id without "SL-" is
		/// treated as the TP leg.
		/// </summary>
		void ReturnSLTPOrder(PendingOrder pos, string ticketId)
		{
			if (ticketId.Contains("SL-"))
			{
				ChartOrderData data = new ChartOrderData()
				{
					ticketId = "SL-" + pos.Id.ToString(),
					action = (int)ActionEnum.Add,
					type = (int)TypeEnum.Order,
					price = pos.Sl,
					text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("STOPLOSS") + " " + LocalizationResourceManager.Current.GetValue("At") + " " + pos.FormattedStopLoss + " #" + pos.Id),
					color = "#008080",
				};

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
			}
			else
			{
				ChartOrderData data = new ChartOrderData()
				{
					ticketId = "TP-" + pos.Id.ToString(),
					action = (int)ActionEnum.Add,
					type = (int)TypeEnum.Order,
					price = pos.Tp,
					text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("TAKEPROFIT") + " " + LocalizationResourceManager.Current.GetValue("At") + " " + pos.FormattedTakeProfit + " #" + pos.Id),
					color = "#097C08",
				};

				MessagingCenter.Send(this, "callback", JsonConvert.SerializeObject(data));
			}
		}
		/// <summary>
		/// Cancels what a line stands for. For a manage leg on an order with both SL and TP, only
		/// that leg is set to "0" and the other is kept. A leg on an order with only one of them
		/// cancels the whole manage order. Plain ids are handled by TransType. "LO" cancels after
		/// confirmation, "ST" cancels at once without a dialog, "DL" and any other type show an
		/// error toast, and unknown ids do nothing.
		/// </summary>
		public void CancelOrder(string ticketId)
		{
			if (ticketId.Contains("-"))
			{
				var isSL = ticketId.Contains("SL-") ? true : false;
				var order = VertexAppManager.Instance.DataBuffer.GetOrder(ticketId.Split('-')[1]);
				if (order == null)
					return;

				if (order.Sl != 0 && order.Tp != 0)
				{
					// For example, cancelling "SL-42" on an order with SL 1.1000 and TP 1.2000
					// sends SL "0" and TP "1.2000" for order 42.
					var SL = isSL ? "0" : order.Sl.ToString();
					var TP = isSL ? order.Tp.ToString() : "0";

					var data = new ChartOrderData()
					{
						ticketId = ticketId,
						action = (int)ActionEnum.Remove,
						type = (int)TypeEnum.Order,
						price = order.Sl,
						text = String.Format("Stop Loss at {0} #{1} ", order.FormattedStopLoss, order.Id),
						color ="#008080"
					};

					Task.Run(async () =>
					{
						if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync($"{LocalizationResourceManager.Current.GetValue("UpdateManageOrder")} #{order.Id} ?", LocalizationResourceManager.Current.GetValue("CancelManageOrder"), LocalizationResourceManager.Current.GetValue("Yes"), LocalizationResourceManager.Current.GetValue("No")))
						{
							VertexAppManager.Instance.ClientService.UpdateManageSLTP($"{order.Id}", $"{order.Symbol}", $"{order.Amount}", TP, SL, order.OrderSymbol.LastQuoteTime);
						}
					});
				}
				else
				{
					Task.Run(async () =>
					{
						if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync($"{LocalizationResourceManager.Current.GetValue("CancelManageOrder")} #{order.Id} ?", LocalizationResourceManager.Current.GetValue("CancelManageOrder"), LocalizationResourceManager.Current.GetValue("Yes"), LocalizationResourceManager.Current.GetValue("No")))
						{
							VertexAppManager.Instance.ClientService.CancelSelectedManages($"{order.Id}");
						}
					});
				}
			}
			else
			{
				var order = VertexAppManager.Instance.DataBuffer.GetOrder(ticketId);
				if (order == null)
					return;

				if (order.TransType == "LO")
				{
					Task.Run(async () =>
					{
						if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current.GetValue("Cancel") + " " + order.BuySellDesc + " " + order.FormattedAmount + " " + order.OrderSymbol.Name + " " + LocalizationResourceManager.Current.GetValue("At") + " " + order.FormattedOpenPrice + " ?", LocalizationResourceManager.Current.GetValue("CancelLimitOrder"), LocalizationResourceManager.Current.GetValue("Yes"), LocalizationResourceManager.Current.GetValue("No")))
						{
							VertexAppManager.Instance.ClientService.CancelSelectedLimits(order.Id.ToString());
						}
					});
				}
				else if (order.TransType == "ST")
				{
					VertexAppManager.Instance.ClientService.CancelSelectedManages(order.Id.ToString());
				}
				else if (order.TransType == "DL")
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("CancelErrorOnDeliveryOrder"), true);
					App.SaveInJournal($"Cannot cancel Delivery order {order.Id} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
				}
				else
				{
					App.ToastMSG(LocalizationResourceManager.Current.GetValue("CancelErrorOnMarketOrder"), true);
					App.SaveInJournal($"Cannot cancel market order {order.Id} for {VertexAppManager.Instance.LoginViewModel.UserInfo.Username}: {VertexAppManager.Instance.LoginViewModel.UserInfo.AccountID}");
				}
			}
		}

		/// <summary>
		/// Closes the whole position, using its full Amount on the selected account, at market
		/// after the user confirms. An unknown ticket does nothing. The dialog runs on a worker
		/// task, so the method returns at once.
		/// </summary>
		public void ClosePosition(string ticketId)
		{
			var position = VertexAppManager.Instance.DataBuffer.GetOpenPosition(ticketId);
			if (position == null)
				return;

			Task.Run(async () =>
			{
				if (await Acr.UserDialogs.UserDialogs.Instance.ConfirmAsync(LocalizationResourceManager.Current.GetValue("Close") + " " + position.BuySellDesc + " " + position.FormattedAmount + " " + position.PosSymbol.Name + " " + LocalizationResourceManager.Current.GetValue("AtMarket") + "?", LocalizationResourceManager.Current.GetValue("ClosePosition"), LocalizationResourceManager.Current.GetValue("Yes"), LocalizationResourceManager.Current.GetValue("No")))
				{
					VertexAppManager.Instance.ClientService.CloseOrder(VertexAppManager.Instance.DataBuffer.SelectedAccount, position.Amount.ToString(), long.Parse(ticketId), "");
				}
			});
		}

		/// <summary>
		/// Builds the full list of lines for the shown symbol as a JSON array: positions first,
		/// then pending orders, with at most 20 entries counted. It returns "" when drawing is
		/// disabled or no symbol is set. LinesCount starts from zero, while DrawnLines is only
		/// appended to.
		/// </summary>
		public string SyncOrderPos()
		{
			if (!ChartViewModel.EnableDrawing)
				return "";

			if (ChartViewModel.Symbol != null)
			{
				LinesCount = 0;
				var chartOrderList = new List<ChartOrderData>();

				VertexAppManager.Instance.DataBuffer.PositionsBuffer.Where(a => a.SymbolId == ChartViewModel.Symbol.Id).ToList().ForEach(pos =>
				{
					// The slot is taken before the TransType filter, so a filtered entry still
					// uses one of the 20 counts.
					if (LinesCount < 20)
					{
						LinesCount++;
						if (pos.TransType != "Market Order" && pos.TransType != "Close" && pos.TransType != "DL" && ChartViewModel.Symbol != null)
						{

							ChartOrderData data = new ChartOrderData()
							{
								ticketId = pos.Id.ToString(),
								action = (int)ActionEnum.Add,
								type = (int)TypeEnum.Position,
								price = pos.OpenPrice,
								text = String.Format("{0} #{1}", pos.ChartPosDesc, pos.Id),
								color = GetHexString(pos.ChartColor)
							};
							chartOrderList.Add(data);
							DrawnLines.Add(pos.Id.ToString());
						}
					}
				});

				// Pending orders match on their numeric Symbol field against the shown symbol's
				// Id.
				VertexAppManager.Instance.DataBuffer.PendingOrdersBuffer.Where(pos => pos.Symbol == ChartViewModel.Symbol.Id).ToList().ForEach(pos =>
				{
					if (LinesCount < 20)
					{
						LinesCount++;
						if (pos.TransType != "Market Order" && pos.TransType != "Close" && pos.TransType != "DL" && ChartViewModel.Symbol != null)
						{
							if (pos.OpenPrice != 0)
							{
								ChartOrderData data = new ChartOrderData()
								{
									ticketId = pos.Id.ToString(),
									action = (int)ActionEnum.Add,
									type = (int)TypeEnum.Order,
									price = pos.OpenPrice,
									text = String.Format("{0} #{1}", pos.ChartOrderDesc, pos.Id),
									color = GetHexString(pos.ChartColor)

								};

								chartOrderList.Add(data);

								DrawnLines.Add(pos.Id.ToString());
								// Ends this lambda call only, which acts as a continue, so an
								// order with an open price gets no SL or TP lines, as in the Add
								// handler.
								return;
							}
							else if (pos.Sl != 0)
							{
								ChartOrderData data = new ChartOrderData()
								{
									ticketId = "SL-" + pos.Id.ToString(),
									action = (int)ActionEnum.Add,
									type = (int)TypeEnum.Order,
									price = pos.Sl,
									text = String.Format("{0}", LocalizationResourceManager.Current.GetValue("STOPLOSS") + " " + LocalizationResourceManager.Current.GetValue("At") + " " + pos.FormattedStopLoss + " #" + pos.Id),
									color = "#05717e",
								};

								chartOrderList.Add(data);

								DrawnLines.Add(pos.Id.ToString());
							}
							// As in the Add handler, an order without an open price can add both
							// legs, and each adds its plain id to DrawnLines.
							if (pos.Tp != 0)
							{
								ChartOrderData data = new ChartOrderData()
								{
									ticketId = "TP-" + pos.Id.ToString(),
									action = (int)ActionEnum.Add,
									type = (int)TypeEnum.Order,
									price = pos.Tp,
									text = String.Format("{0} {1} {2} #{3}", LocalizationResourceManager.Current.GetValue("TAKEPROFIT"), LocalizationResourceManager.Current.GetValue("At"), pos.FormattedTakeProfit, pos.Id),
									color = "#097C08",
								};

								chartOrderList.Add(data);

								DrawnLines.Add(pos.Id.ToString());
							}
						}
					}
				});
				return JsonConvert.SerializeObject(chartOrderList);
			}
			else return "";
		}
		/// <summary>
		/// Only a change to BidWithSpread triggers a live-bar update, which then reads Bid, and
		/// only while IsReady is true.
		/// </summary>
		void SymbolPricesChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "BidWithSpread" && IsReady)
				SetLiveBar();
		}


		/// <summary>
		/// Ignores the received string and asks the page script to run c2Js('customData') on the
		/// main thread. The returned task is not awaited.
		/// </summary>
		void CallbackFromJS(string data)
		{
			Xamarin.Forms.Device.InvokeOnMainThreadAsync(() =>
			{
				hybridWebView.EvaluateJavaScriptAsync("c2Js('customData')");
			});

		}
		/// <summary>
		/// Members are sent as their int values in the ChartOrderData action field, so reordering
		/// or inserting members changes the numbers the chart script receives.
		/// </summary>
		enum ActionEnum
		{
			Add,    // = 0
			Update, // = 1
			Remove, // = 2
			RemoveAll, // = 3
			SaveChart, // = 4
			RemoveAllWithChart, // = 5

		}
		/// <summary>
		/// Sent as the int type field: 0 marks pending-order lines, including SL and TP legs, and 1
		/// marks open-position lines.
		/// </summary>
		enum TypeEnum
		{
			Order,    // = 0
			Position, // = 1

		}
	}
}
