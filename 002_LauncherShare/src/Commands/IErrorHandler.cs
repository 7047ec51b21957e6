/*
 * Declares one callback that receives exceptions for handling.
 */
namespace Launcher.Share.Commands
{
    using System;
    public interface IErrorHandler
    {
        void HandleError(Exception ex);
    }
}
