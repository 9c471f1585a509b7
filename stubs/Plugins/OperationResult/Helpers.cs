// Stand-in for OperationResult.Helpers: Ok and Error, which convert to any Result of their type.
namespace OperationResult
{
    public static class Helpers
    {
        public static SuccessResult<T> Ok<T>(T value)
        {
            return new SuccessResult<T>(value);
        }

        public static ErrorResult<T> Error<T>(T error)
        {
            return new ErrorResult<T>(error);
        }
    }
}
