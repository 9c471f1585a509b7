// Stand-in for OperationResult.SuccessResult<T>: a value, to become a successful Result.
namespace OperationResult
{
    public readonly struct SuccessResult<T>
    {
        public SuccessResult(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
