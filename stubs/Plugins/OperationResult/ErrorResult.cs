// Stand-in for OperationResult.ErrorResult<T>: an error, to become a failed Result.
namespace OperationResult
{
    public readonly struct ErrorResult<T>
    {
        public ErrorResult(T error)
        {
            Error = error;
        }

        public T Error { get; }
    }
}
