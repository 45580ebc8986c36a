/*
 * Wraps a Clarity raw task parameter object as a read-only name and value pair.
 */
namespace Telsavia.PluginAPI
{
    public class TaskParameterProxy
    {
        //Task Parameter Proxy
        private Clarity.DistributedTasks.IRawTaskParameter _tp;

        public TaskParameterProxy(object tpToProxy)
        {
            // A null or any other object fails the type test and throws ArgumentException, so a
            // constructed proxy always holds a parameter.
            if (tpToProxy is Clarity.DistributedTasks.IRawTaskParameter)
                _tp = tpToProxy as Clarity.DistributedTasks.IRawTaskParameter;
            else
                throw new System.ArgumentException("The object supplied must be a Clarity TaskParameter!");
        }

        public string Name
        {
            get
            {
                return _tp.Name;
            }
        }

        public string Value
        {
            get
            {
                return _tp.Value;
            }
        }

        public override string ToString()
        {
            if (_tp == null)
                return "(null?)";

            // Renders as Name=Value, for example "REGION=US".
            return _tp.Name + "=" + _tp.Value;
        }
    }
}
