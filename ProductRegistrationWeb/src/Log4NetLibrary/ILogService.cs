/*
 * Logging contract with one method, used by FileLogService.
 */
namespace Log4NetLibrary
{
    public interface ILogService
    {
        void Info(string message);
    }
}
