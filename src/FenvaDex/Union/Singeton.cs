/*
 * Creates one shared T lazily on the first read of Instance. The second null check inside the lock
 * stops two threads that both passed the first check from each constructing an instance.
 */
namespace FenvaDex.Union
{
    public class Singeton<T> where T:class,new()
    {
        private static readonly object locker = new object();

        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (locker)
                    {
                        if (instance == null)
                        {
                            instance = new T();
                        }
                    }
                }

                return instance;
            }
        }
    }
}
