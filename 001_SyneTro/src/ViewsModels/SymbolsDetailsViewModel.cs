using SyneTro.Responses;

namespace SyneTro.ViewsModels
{
    /// <summary>
    /// Contract details of one market-watch symbol.
    /// </summary>
    public class SymbolsDetailsViewModel : ViewModels.BaseViewModel
    {
        public MWSymbol Symbol { get; }

        public SymbolsDetailsViewModel(MWSymbol symbol)
        {
            Symbol = symbol;
            // A null symbol leaves Title null instead of throwing.
            Title = symbol?.Name;
        }

        public override void OnCallBack()
        {
        }
    }
}
