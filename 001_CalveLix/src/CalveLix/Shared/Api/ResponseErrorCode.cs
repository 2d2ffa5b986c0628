namespace CalveLix.Shared.Api
{
    /// <summary>
    /// Error codes the server answers to a password reset request.
    /// </summary>
    public enum ResponseErrorCode
    {
        ECPasswordResetFailed = 1,
        ECPasswordResetFailed2 = 2,
        ECPasswordResetFailed3 = 3,
        ECUserAccountDoesNotExist = 4,
        ECAccountLocked = 5,
        ECAccountRetired = 6,
        ECAccountNotActive = 7
    }
}
