// Stand-in for OperationResult.Result<TResult, TError>: either a value or an error.
namespace OperationResult
{
    public readonly struct Result<TResult, TError>
    {
        private Result(bool isSuccess, TResult value, TError error)
        {
            IsSuccess = isSuccess;
            Value = value;
            Error = error;
        }

        public bool IsSuccess { get; }

        public TResult Value { get; }

        public TError Error { get; }

        public static implicit operator Result<TResult, TError>(SuccessResult<TResult> result)
        {
            return new Result<TResult, TError>(true, result.Value, default);
        }

        public static implicit operator Result<TResult, TError>(ErrorResult<TError> result)
        {
            return new Result<TResult, TError>(false, default, result.Error);
        }
    }
}
