using System.Collections.Generic;

namespace LorroRix.Model
{
    /// <summary>
    /// A v2 request that carries one value.
    /// </summary>
    public class Req<T>
    {
        public Req(T data)
        {
            this.data = data;
        }
        public T data { get; set; }
    }

    /// <summary>
    /// A v2 request that carries two values, e.g. a list id and its pin state.
    /// </summary>
    public class Req2<T1, T2>
    {
        public Req2(T1 data, T2 data2)
        {
            this.data = data;
            this.data2 = data2;
        }
        public T1 data { get; set; }
        public T2 data2 { get; set; }
    }

    /// <summary>
    /// The v2 read of the user's tasks changed between two times, in one state.
    /// </summary>
    public class ReqGet
    {
        public ReqGet(string start_time, string end_time, int state)
        {
            this.start_time = start_time;
            this.end_time = end_time;
            this.state = state;
        }
        public string start_time { get; set; }
        public string end_time { get; set; }
        public int state { get; set; }
    }

    public class ModelRtnActivityStatus
    {
        public string activity_desc { get; set; }
    }
}
