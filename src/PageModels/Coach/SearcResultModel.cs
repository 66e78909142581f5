/*
 * A bindable search result holding an id, a display value and a result type. Only IsChecked raises
 * a change notification, so a bound checkbox updates while the other properties do not notify.
 */
using RalriVio.PageModels.Shared;
using System.Linq.Expressions;

namespace RalriVio.PageModels.Coach
{
    public class SearcResultModel : BasePageModel
    {
        public int Id { get; set; }
        public string Value { get; set; }
        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                onPropChange(nameof(IsChecked));
            }
        }
        public ResultType ResultType { get; set; }

        public SearcResultModel() : base(true)
        {
        }
    }
}
