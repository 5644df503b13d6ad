using System.Linq;
using Cognex.Checker.SDK.Core.RPC;

namespace Cognex.Checker.SDK.Core.RPC
{
    /// <summary>
    /// Series 4000 specific methods.
    /// </summary>
    internal class Checker4GxRPCFunctions : CheckerRPCFunctions, IChecker4GxRPC
    {

        /// <summary>
        /// Authenticate a user remotely.
        /// </summary>
        /// <param name="username">The user name</param>
        /// <param name="password">The password</param>
        public virtual AuthenticationResult? AuthenticateEx(string username, string password)
        {
            return rpcSender_.InvokeNullable<AuthenticationResult>("AuthenticateEx", "username", username, "password", password);
        }

        /// <summary>
        /// Returns the FTP event coil.
        /// </summary>
        public virtual OutputCoil GetFtpCoil()
        {
            return rpcSender_.Invoke<OutputCoil>("GetFtpCoil");
        }
        
        /// <summary>
        /// Set the Event to FTP from.
        /// </summary>
        /// <param name="value">The coil</param>
        public virtual RPCCallResult SetFtpCoil(OutputCoil value)
        {
            return rpcSender_.InvokeSetter("SetFtpCoil", "value", value);
        }

        /// <summary>
        /// Turn on the result stream
        /// </summary>
        /// <param name="enable">True to enable, false otherwise</param>
        public virtual RPCCallResult EnableResultStream(bool enable)
        {
            return rpcSender_.InvokeSetter("EnableResultStream", "enable", enable);
        }

        /// <summary>
        /// Start the backup process
        /// </summary>
        public virtual RPCCallResult StartBackup()
        {
            return rpcSender_.InvokeSetter("StartBackup");
        }

        /// <summary>
        /// Complete the backup process
        /// </summary>
        public virtual RPCCallResult FinishBackup()
        {
            return rpcSender_.InvokeSetter("FinishBackup");
        }

        /// <summary>
        /// Get backup file return the file name and data in Base64 encoding.
        /// </summary>
        public virtual string[] NextBackupFile()
        {
            return rpcSender_.Invoke<string[]>("NextBackupFile");
        }

        /// <summary>
        /// Start the restore process
        /// </summary>
        public virtual RPCCallResult StartRestore()
        {
            return rpcSender_.InvokeSetter("StartRestore");
        }

        /// <summary>
        /// Complete the restore process
        /// </summary>
        public virtual RPCCallResult FinishRestore()
        {
            return rpcSender_.InvokeSetter("FinishRestore");
        }

        /// <summary>
        /// Restore pass the file name and data in Base64 encoding.
        /// </summary>
        /// <param name="restoreFileData">The file name and data</param>
        public virtual RPCCallResult SaveNextRestoreFile(string[] restoreFileData)
        {
            return rpcSender_.InvokeSetter("SaveNextRestoreFile", "restoreFileData", restoreFileData);
        }



        public Checker4GxRPCFunctions(IRPCSender rpcSender)
            : base(rpcSender)
        {
        }
    }
}
