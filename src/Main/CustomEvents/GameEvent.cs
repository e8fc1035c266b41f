	/*
	 * Base for game events: an untyped payload, read back only through GetPayloadAs, whose as-cast
	 * gives null for a missing payload or one of another class, plus optional success and fail
	 * callbacks.
	 */
	namespace Main.CustomEvents
	{
	    using System;
	    using System.Runtime.InteropServices;

	    public abstract class GameEvent
	    {
	        public enum eBoxedValueType : byte
	        {
	            IntType,
	            FloatType
	        }

	        /// <summary>
	        /// IntValue and FloatValue overlap at offset 0, so writing one reinterprets the other's
	        /// bits; Type sits after them at offset 4.
	        /// </summary>
	        [StructLayout(LayoutKind.Explicit)]
	        public class BoxedValue
	        {
	            [FieldOffset(0)]
	            public int IntValue;
	            [FieldOffset(0)]
	            public float FloatValue;
	            [FieldOffset(4)]
	            public eBoxedValueType Type;
	        }

	        public Action SuccessCallback;
	        public Action FailCallback;
	        public object EventPayload
	        {
	            private get;
	            set;
	        }

	        public T GetPayloadAs<T>() where T : class
	        {
	            return EventPayload as T;
	        }

	        public virtual string ToString()
	        {
	            return base.ToString();
	        }
	    }
	}
