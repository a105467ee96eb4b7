/*
 * Handler for events a GraphView raises about itself, such as SelectionChanged; the view that
 * raised the event is the only argument.
 */
namespace ObdaRa.Coach.Frame
{
    public delegate void ViewEventHandler(GraphView view);
}
