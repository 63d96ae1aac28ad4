using System.IO;

namespace TELRITRO.Brarara
{
    /// <summary>
    /// A recorded user command that AutomationCommandService queues, saves and plays back.
    /// </summary>
    public interface IAutomationCommand
    {
        bool Execute();

        void Serialize(Stream stream);

        void DeSerialize(Stream stream);
    }
}
