/*
 * Publish and subscribe contract with two channels keyed differently. Responses are keyed by
 * CmdSourceViewModel, pairing Subscribe with Publish. Command queues are keyed by Topic, pairing
 * SubscribeCMDList with PublishCMDList.
 */
using TellaRio.ViewModels;

namespace TellaRio.Mediator.Mediator
{
    interface IMediator
    {
        #region RESPONSE

        void Publish(ResponseDetails responseDetails, CmdSourceViewModel cmdSourceViewModel);

        #endregion

        #region COMMANDQUE

        void PublishCMDList(CommandQue CMDQue, Topic topic);
        #endregion

        void Subscribe(ISubscriber subscriber, CmdSourceViewModel cmdSourceViewModel);

        void SubscribeCMDList(ISubscriber subscriber, Topic topic);
    }
}
