using CommunityToolkit.Mvvm.Input;
using TellaRio.Mediator.Mediator;
using TellaRio.ViewModels;
using System;
using System.Linq;


namespace TellaRio.Mediator.Subscriber
{
    /// <summary>
    /// Subscriber registered for a command-list topic. It forwards queued commands to whoever
    /// subscribed to its events.
    /// </summary>
    internal class Subscriber1 : ISubscriber
    {
        // Recieve responseDetails as and event from the Mediator. Client needs to subscribe to this event
        // CMD_Queue as well as to CMD_Queue_Single
        public event EventHandler<CommandQue> CMD_Queue;
        public event EventHandler<CommandQue> CMD_Queue_Single;
        private CommandQue l_CMDQueue;

        // When creating the Subscriber: subscribe to topic.
        // Only Publishers publishing this topic will be heard.
        public Subscriber1(IMediator mediator, Topic topic)
        {
            mediator.SubscribeCMDList(this, topic);
        }

        // There are 2 versions of Handle: The first one is called from the Publisher
        // 'Launch all commands' and 'Launch single command' in the singlecommand tab
        public void Handle(CommandQue CMDQueue)
        {
            l_CMDQueue = CMDQueue;
            // A queue arriving before any handler is attached is skipped.
            CMD_Queue?.Invoke(this, CMDQueue);
        }

        // The second one is called when a single command (cmd from Comport) is sent by the user
        // from i.e. via ATF stage
        // added to support saving of parameters
        public void Handle(CommandQue CMDQueue, bool single)
        {
            // Same rule as above for CMD_Queue_Single. The bool only chooses this overload and its
            // value is not read.
            l_CMDQueue = CMDQueue;
            CMD_Queue_Single?.Invoke(this, CMDQueue);
        }

        /// <summary>
        /// Responses are ignored by this subscriber.
        /// </summary>
        public void Handle(ResponseDetails responseDetails)
        {

        }
    }

    /// <summary>
    /// Subscriber keyed on a command-source view model that relays responses and command queues as
    /// events.
    /// </summary>
    internal class Subscriber2 : ISubscriber
    {
        private ResponseDetails l_CMD_ResponseCMD;

        private CommandQue l_CMDQueue;

        public Subscriber2(IMediator mediator, CmdSourceViewModel cmdSourceViewModel)
        {
            mediator.Subscribe(this, cmdSourceViewModel);
        }

        // Recieve responseDetails as and event from the Mediator. Client needs to subscribe to this event
        // CMD_Queue as well as to CMD_Queue_Single
        public event EventHandler<ResponseDetails> CMD_Response;
        public event EventHandler<CommandQue> CMD_Queue;
        public event EventHandler<CommandQue> CMD_Queue_Single;

        // There are 2 versions of Handle: The first one is called from the Publisher
        // 'Launch all commands' and 'Launch single command' in the singlecommand tab
        public void Handle(ResponseDetails responseDetails)
        {
            l_CMD_ResponseCMD = responseDetails;
            // Responses tolerate having no listener, like the two queue handlers below.
            if (CMD_Response != null)
            {
                CMD_Response(this, responseDetails);
            }
        }

        public void Handle(CommandQue CMDQueue)
        {
            l_CMDQueue = CMDQueue;
            CMD_Queue?.Invoke(this, CMDQueue);
        }

        // The second one is called when a single command (cmd from Comport) is sent by the user
        // from i.e. via ATF stage
        // added to support saving of parameters
        public void Handle(CommandQue CMDQueue, bool single)
        {
            l_CMDQueue = CMDQueue;
            CMD_Queue_Single?.Invoke(this, CMDQueue);
        }
    }

    /// <summary>
    /// Subscriber that can also publish responses and command lists back through the same mediator.
    /// </summary>
    internal class Subscriber3 : ISubscriber
    {
        private readonly IMediator _mediator;

        public Subscriber3(IMediator mediator)
        {
            _mediator = mediator;
        }

        public void Handle(ResponseDetails responseDetails)
        {
            Console.WriteLine("responseDetails recieved by subscriber 3:");
        }

        public void Handle(CommandQue CMDQueue)
        {

        }

        public void Handle(CommandQue CMDQueue, bool single)
        {

        }

        // These 2 are "PublisherGuis" since they also publish responses. 
        // Note: This is so on purpose. It simulates that a Subscriber can 
        // also be a Publisher.
        public void PublishReponseDetails(ResponseDetails responseDetails, CmdSourceViewModel cmdSourceViewModel)
        {
            _mediator.Publish(responseDetails, cmdSourceViewModel);
        }

        public void PublishCommandQue(CommandQue CMDQueue, Topic topic)
        {
            _mediator.PublishCMDList(CMDQueue, topic);
        }
    }
}
