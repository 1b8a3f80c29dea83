namespace Com.Google.Android.Gms.Common.Api {
    /**
     * The callback that is called when a Result is delivered to a PendingResult. Register this
     * callback using {@link PendingResult#setResultCallback}.
     *
     * @param <R> the type of Result provided to this callback
     */
    public interface ResultCallback<R> where R : Result {

        /**
    	* Called when the Result is delivered.  Use this method to perform work that needs to be done
    	* after the PendingResult completes.
    	*
    	* @param result the result for this callback
    	*/
        void onResult(R arg_Result_1);

    }
}
