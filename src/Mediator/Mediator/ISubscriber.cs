/*
 * Receiver side of the mediator, with Handle overloads for a response and for a command queue; the
 * queue overload optionally takes a bool named single.
 */
using TellaRio.ViewModels;

namespace TellaRio.Mediator.Mediator
{
    interface ISubscriber
    {
        void Handle(ResponseDetails responseDetails);
        void Handle(CommandQue commandQue);
        void Handle(CommandQue commandQue, bool single);
    }
}
