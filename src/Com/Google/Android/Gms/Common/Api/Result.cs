namespace Com.Google.Android.Gms.Common.Api
{
    /**
     * Interface for an object that represents the result of a method that returns a future.
     * A result should always be checked to see that it was successful. If the result indicates
     * that the method did not succeed, failure information can be retrieved through methods on
     * the status object contained within the result.
     *
     */
    public interface Result
    {
        /**
        * Returns a {@link Status} relating to the result of the method that returned this result.
        * @return the Status of this result
        */
        Status getStatus();
    }
}
