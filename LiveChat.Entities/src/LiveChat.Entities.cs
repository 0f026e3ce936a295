/*
 * Provides a generic worker-thread pool plus plain serializable records and code tables for the
 * chat server. The pool starts a fixed number of background threads. Each thread builds a
 * per-thread context, then repeatedly pulls a job from a GetJob subscriber or from its own locked
 * queue and hands it to the job handler with that context. Each thread marks itself working or
 * idle under a lock on the thread list, and exceptions go to the ThreadException event or into a
 * list. Callers subscribe events before StartThreads and finish with StopThreads or Dispose, which
 * clear the run flag, then interrupt and join every thread. NetEventArgs carries a non-null
 * Session to handlers; the other classes only hold values.
 */
using System;
using System.Web.Mail;
using System.Net.Mail;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Web.Configuration;
using System.Web;

namespace LiveChat.Entities
{
    /// <summary>
    /// Summary description for NetEventArgs.
    /// </summary>
    public class NetEventArgs : System.EventArgs
    {
        /// <summary>
        /// Set once by the constructor and never reassigned, so handlers always receive the Session
        /// given at creation.
        /// </summary>
        private Session _client = null;

        /// <summary>
        /// Initializes a new instance of the NetEventArgs class.
        /// </summary>
        public NetEventArgs(Session client)
        {
            // A null client is rejected up front, so Client never returns null to an event
            // handler.
            if (client == null)
            {
                throw new System.ArgumentNullException();
            }
            _client = client;
        }

        public Session Client
        {
            get { return _client; }
        }
    }

    /// <summary>
    /// JOB_TYPE is the unit of work. THREAD_CONTEXT_TYPE is an object built once when a thread
    /// starts, handed to every job that thread runs, and released when the thread exits.
    /// </summary>
    public class MyThreadPool<JOB_TYPE, THREAD_CONTEXT_TYPE> : IDisposable
    {
        /// <summary>
        /// Called whenever a new thread has been started
        /// </summary> 
        public delegate THREAD_CONTEXT_TYPE InitThreadContextHandler();
        /// <summary>
        /// Delegate form of InitializeThreadContext, set only by the obsolete constructor; the
        /// event takes precedence whenever it has a subscriber.
        /// </summary>
        protected InitThreadContextHandler initHandler;
        public event InitThreadContextHandler InitializeThreadContext;

        /// <summary>
        /// Called whenever a thread is Terminated
        /// </summary>
        public delegate void ReleaseContextHandler(THREAD_CONTEXT_TYPE context);
        /// <summary>
        /// Delegate form of ReleaseThreadContext; used only when the event has no subscriber.
        /// </summary>
        protected ReleaseContextHandler releaseHandler;
        public event ReleaseContextHandler ReleaseThreadContext;

        /// <summary>
        /// Called by a Thread when a job is ready to be processed by the client code
        /// </summary>
        public delegate void ProcessJobHandler(JOB_TYPE job, THREAD_CONTEXT_TYPE context);
        /// <summary>
        /// Delegate form of ProcessThreadJob; a worker calls it only when the event has no
        /// subscriber at the moment a job arrives.
        /// </summary>
        protected ProcessJobHandler jobHandler;
        public event ProcessJobHandler ProcessThreadJob;
        
        /// <summary>
        /// called by a thread to request a job that needs to be executed
        /// </summary>
        public delegate JOB_TYPE GetJobHandler();
        /// <summary>
        /// When subscribed, this replaces the internal queue as the job source: workers call it on
        /// every loop turn and treat a null return as no work, and jobs queued with AddJob are then
        /// never read.
        /// </summary>
        public event GetJobHandler GetJob;

        /// <summary>
        ///  Since exceptions cannot be thrown from threads, another mechanism (other then polling, via UnhandledExceptions) to propogate exceptions from the thread to main application code via a callback.
        /// </summary>
        public delegate void ExceptionHandler(Exception ex);
        /// <summary>
        /// Receives exceptions thrown by job, context-init or release code; the call runs on the
        /// worker thread that caught them. With no subscriber, exceptions go to UnhandledExceptions
        /// instead.
        /// </summary>
        public event ExceptionHandler ThreadException;
                
        protected int numberOfThreads;
        protected string poolName = "Thread Pool";
        /// <summary>
        /// Serves as the poll delay for idle workers, the pause after a failed job, and the wait
        /// step in WaitWhileBusy and in AddJob when the queue is full.
        /// </summary>
        protected TimeSpan threadSleepInterval;
        /// <summary>
        /// Guarded by locking the list itself; that same lock also guards idleThreads and
        /// startedCount.
        /// </summary>
        protected List<Thread> threads;
        /// <summary>
        /// Indexed by the number a thread takes when it starts, not by its position in threads;
        /// true means the thread is not running a job.
        /// </summary>
        protected List<bool> idleThreads; // idle flag for each thread
        /// <summary>
        /// Also decremented when a thread exits, so while the pool runs it counts live threads.
        /// </summary>
        protected int startedCount; // started thread count - init to 0, incrimented by 1 for each Start (max would be numberOfThreads)
        /// <summary>
        /// Filled only when ThreadException has no subscriber or its subscriber throws; the pool
        /// never removes entries.
        /// </summary>
        protected List<Exception> unhandledExceptions = new List<Exception>();
        /// <summary>
        /// Checked by each worker at the top of its loop; StopThreads clears it before
        /// interrupting, so a woken thread leaves the loop.
        /// </summary>
        protected bool keepRunning;
        /// <summary>
        /// Every pool method that touches the queue locks on the queue object itself.
        /// </summary>
        protected Queue<JOB_TYPE> jobQueue = new Queue<JOB_TYPE>();
        /// <summary>
        /// AddJob blocks while JobCount is at or above this; the default leaves the queue
        /// effectively unbounded.
        /// </summary>
        protected int maxJobQueueLength = int.MaxValue;

        /// <summary>
        /// Converts the millisecond interval to a TimeSpan, so 500 becomes half a second. Threads
        /// are not started here: subscribe the events, then call StartThreads.
        /// </summary>
        [Obsolete("Use the constructor with the TimeSpan parameter instead")]
        public MyThreadPool(int nNumberOfThreads, int nThreadSleepIntervalMsec)
        {
            // Clearing the legacy delegates leaves the events as the only source of handlers.
            this.jobHandler = null;
            this.initHandler = null;
            this.releaseHandler = null;

            this.numberOfThreads = nNumberOfThreads;
            this.threadSleepInterval = TimeSpan.FromMilliseconds(nThreadSleepIntervalMsec);
            threads = new List<Thread>();
            idleThreads = new List<bool>();
        }

        /// <summary>
        /// Starts threads before returning, so the delegates passed in are the handlers the new
        /// threads see. Events subscribed later still take precedence for jobs and release, but
        /// context initialization may already have run by then.
        /// </summary>
        [Obsolete("Use the constructor: MyThreadPool(int, TimeSpan). Instead of using delegates - use event members to subscribe to events after the object is created")]
        public MyThreadPool(ProcessJobHandler jobHandler, InitThreadContextHandler initHandler,
            ReleaseContextHandler releaseHandler, int nNumberOfThreads, int nThreadSleepIntervalMsec)
        {
            // constructor starts threads
            this.jobHandler = jobHandler;
            this.initHandler = initHandler;
            this.releaseHandler = releaseHandler;

            this.numberOfThreads = nNumberOfThreads;
            this.threadSleepInterval = TimeSpan.FromMilliseconds(nThreadSleepIntervalMsec);
            threads = new List<Thread>();
            idleThreads = new List<bool>();

            StartThreads();
        }

        /// <summary>
        /// The timeout argument is not used; the call waits with no limit, as StopThreads does.
        /// </summary>
        [Obsolete("Use StopThreads() instead")]
        public void TerminateThreads(int nTimeout)
        {
            StopThreads();
        }

        /// <summary>
        /// Threads are not started here. Subscribe ProcessThreadJob, and the context events if
        /// needed, then call StartThreads, because each thread builds its context only once, at
        /// startup.
        /// </summary>
        public MyThreadPool(int nNumberOfThreads, TimeSpan threadSleepInterval)
        {
            this.numberOfThreads = nNumberOfThreads;
            this.threadSleepInterval = threadSleepInterval;
            threads = new List<Thread>();
            idleThreads = new List<bool>();
        }

        /// <summary>
        /// Same as the constructor above, plus a pool name used in thread names and a queue limit
        /// enforced by AddJob.
        /// </summary>
        public MyThreadPool(string poolName, int nNumberOfThreads, TimeSpan threadSleepInterval, int maxJobQueueLength)
        {
            this.poolName = poolName;
            this.numberOfThreads = nNumberOfThreads;
            this.threadSleepInterval = threadSleepInterval;
            threads = new List<Thread>();
            idleThreads = new List<bool>();
            this.maxJobQueueLength = maxJobQueueLength;
        }

        public void StartThreads()
        {
            // Holding the lock keeps new threads from taking their numbers until every thread and
            // flag is added, because each one locks threads first thing in ThreadFunction.
            lock (threads)
            {
                keepRunning = true;
                // Resetting to zero makes the new threads take numbers 0 to numberOfThreads - 1.
                // They take them in the order they reach the lock, which can differ from their
                // order in the list.
                startedCount = 0;
                for (int i = 0; i < numberOfThreads; i++)
                {
                    Thread thread = new Thread(new ThreadStart(ThreadFunction));
                    // Background threads do not keep the process alive if the pool is never
                    // stopped.
                    thread.IsBackground = true;
                    // With the default name and i = 2, this gives "Thread Pool - thread 2".
                    thread.Name = string.Format("{0} - thread {1}", poolName, i.ToString());
                    threads.Add(thread);
                    // Each thread starts marked idle until it picks up a job.
                    idleThreads.Add(true);
                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Returns a copy of the list, so callers cannot add or remove entries; slots of threads
        /// that have exited hold null.
        /// </summary>
        public Thread[] Threads
        {
            get
            {
                return threads.ToArray();
            }
        }

        public bool StopThreads()
        {
            // send kill to all hreads while waiting on pool
            keepRunning = false;
            lock (threads)
            {
                for (int i = 0; i < threads.Count; i++)
                {
                    if (threads[i] != null)
                    {
                        // Interrupt raises ThreadInterruptedException in a thread blocked in
                        // Sleep, Join or Wait, or at its next such call, and the worker loop
                        // catches it to exit. A job that never blocks runs to its end first.
                        threads[i].Interrupt();
                    }
                }
            }

            // wait on each thread to terminate (after each thread already was sent a signal to terminate)
            for (int i = 0; i < threads.Count; i++)
            {
                // Joining happens outside the lock because each exiting worker takes that same
                // lock to decrement startedCount; holding it here would leave both threads
                // waiting. A null slot means the thread already cleared its own entry.
                Thread thread = threads[i];
                if (thread != null)
                {
                    thread.Join();
                    // Clearing the slot here leaves a second call, such as the one from Dispose,
                    // with nothing left to join.
                    threads[i] = null;
                }
            }
            // Always true; failures inside workers surface through ThreadException or
            // UnhandledExceptions, not through this result.
            return true;
        }

        public void WaitWhileBusy()
        {
            // Polls every threadSleepInterval until the internal queue is empty and no thread is
            // marked working. JobCount counts only the internal queue, so jobs held by a GetJob
            // source are not waited for.
            while (JobCount > 0 || !IsPoolIdle)
            {
                Thread.Sleep(threadSleepInterval);
            }
        }

        public int NumberOfThreads
        {
            get
            {
                return numberOfThreads;
            }
        }

        public string Name
        {
            get
            {
                return poolName;
            }
            set
            {
                poolName = value;
            }
        }

        /// <summary>
        /// Exceptions never leave this method. If ThreadException has no subscriber, or a
        /// subscriber throws, the original exception is added to unhandledExceptions under its own
        /// lock and the subscriber's exception is dropped.
        /// </summary>
        protected void CallExceptionHandler(Exception ex)
        {
            try
            {
                if (this.ThreadException != null)
                {
                    this.ThreadException(ex);
                }
                else
                {
                    lock (unhandledExceptions)
                    {
                        unhandledExceptions.Add(ex);
                    }
                }
            }
            catch
            {
                lock (unhandledExceptions)
                {
                    unhandledExceptions.Add(ex);
                }
            }
        }

        /// <summary>
        /// Returns the live list, not a copy. Workers add to it while locking the list, so a caller
        /// reading it while threads run can lock the returned list the same way.
        /// </summary>
        public List<Exception> UnhandledExceptions
        {
            get { return unhandledExceptions; }
        }

        /// <summary>
        /// Flag writes take the threads lock so that IdleThreadCount, IsPoolIdle and GetThreadUsage
        /// read a consistent set.
        /// </summary>
        protected void SetIdle(int threadNumber)
        {
            lock (threads)
            {
                idleThreads[threadNumber] = true;
            }
        }
        protected void SetWorking(int threadNumber)
        {
            lock (threads)
            {
                idleThreads[threadNumber] = false;
            }
        }

        protected void ThreadFunction()
        {
            // Stays default until the init handler returns, so if init throws, the release handler
            // in the finally block still receives default.
            THREAD_CONTEXT_TYPE context = default(THREAD_CONTEXT_TYPE);
            int myThreadNumber;

            lock (threads)
            {
                // Post-increment hands out the current count as this thread's number; the third
                // thread to get the lock after StartThreads receives 2.
                myThreadNumber = startedCount++;
            }

            try
            {
                // The inner try covers init and the loop; the outer finally always releases the
                // context and updates the count, even when init throws.
                try
                {
                    // Initialize thread context
                    if (this.InitializeThreadContext != null)
                    {
                        // Event subscribers take precedence over the legacy initHandler; with
                        // neither, every job gets default(THREAD_CONTEXT_TYPE).
                        context = this.InitializeThreadContext();
                    }
                    else if (initHandler != null)
                    {
                        context = initHandler();
                    }
                    else
                    {
                        context = default(THREAD_CONTEXT_TYPE);
                    }

                    // keepRunning is read once per loop turn, so after StopThreads clears it a
                    // thread ends after its current job or sleep.
                    while (keepRunning)
                    {
                        // until killed
                        try
                        {
                            // A null result means no work, which is how an empty source signals
                            // itself; JOB_TYPE is therefore expected to be a reference or nullable
                            // type.
                            JOB_TYPE job = GetNextJob();
                            if (job != null)
                            {
                                // Marked working only around the handler call; the finally below
                                // sets it idle again after every turn, whether the job succeeded
                                // or threw.
                                SetWorking(myThreadNumber);
                                if (this.ProcessThreadJob != null)
                                {
                                    this.ProcessThreadJob(job, context);
                                }
                                else if (jobHandler != null)
                                {
                                    jobHandler(job, context);
                                }
                                else
                                {
                                    // Caught by the general catch below, so with no handler each
                                    // fetched job is reported through CallExceptionHandler and
                                    // dropped, and the thread keeps polling.
                                    throw new Exception("No Job Handler delegate or event initialized");
                                }
                            }
                            else
                            {
                                // An idle thread spends most of its time here, which is where the
                                // interrupt from StopThreads reaches it.
                                Thread.Sleep(threadSleepInterval);
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // Abort, interrupt and self-termination end this thread's loop without
                            // any report; a job handler can throw ThreadSelfTerminateException to
                            // stop only the calling thread.
                            break;
                        }
                        catch (ThreadInterruptedException)
                        {
                            break;
                        }
                        catch (ThreadSelfTerminateException)
                        {
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Any other exception, from GetJob or the job handler, is reported,
                            // and the thread waits one interval before polling again, so a source
                            // that keeps failing does not spin.
                            CallExceptionHandler(ex);
                            SetIdle(myThreadNumber);
                            Thread.Sleep(threadSleepInterval);
                        }
                        finally
                        {
                            // Runs on every turn, including the break paths, so an exiting
                            // thread's flag is left true.
                            SetIdle(myThreadNumber);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Reached when the init handler throws; the loop never runs for this thread,
                    // but the finally below still runs the release handler with the default
                    // context.
                    CallExceptionHandler(ex);
                }
            }
            finally
            {
                try
                {
                    // Releas the thread context
                    if (this.ReleaseThreadContext != null)
                    {
                        // Release follows the same order as init: the event first, then the legacy
                        // delegate, and nothing when neither is set.
                        this.ReleaseThreadContext(context);
                    }
                    else if (releaseHandler != null)
                    {
                        releaseHandler(context);
                    }
                }
                catch (Exception ex)
                {
                    CallExceptionHandler(ex);
                }
                finally
                {
                    // Clearing this slot lets StopThreads skip a thread that has already exited
                    // instead of joining it.
                    int mySlot = threads.IndexOf(Thread.CurrentThread);
                    if (mySlot >= 0)
                    {
                        threads[mySlot] = null;
                    }
                }

                // set thread count
                bool decremented = false;
                while (!decremented)
                {
                    try
                    {
                        lock (threads)
                        {
                            // Decrementing here keeps ThreadCount at the number of live workers; the idle
                            // flags stay in place.
                            startedCount--;
                            decremented = true;
                        }
                    }
                    catch (ThreadInterruptedException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// This is the live queue, so code that uses it directly should lock on it, as the pool's
        /// own methods do.
        /// </summary>
        public Queue<JOB_TYPE> JobQueue
        {
            get
            {
                return jobQueue;
            }
        }

        /// <summary>
        /// A new value applies to AddJob calls from then on, including a call already waiting in
        /// its loop.
        /// </summary>
        public int MaxJobQueueLength
        {
            get
            {
                return maxJobQueueLength;
            }
            set
            {
                maxJobQueueLength = value;
            }
        }

        public void AddJob(JOB_TYPE job)
        {
            // Blocks the caller, polling every threadSleepInterval, while the queue is full. With
            // a limit of 100 and 100 queued jobs, it waits until a worker dequeues one.
            while (JobCount >= maxJobQueueLength)
            {
                Thread.Sleep(threadSleepInterval);
            }
            lock (jobQueue)
            {
                jobQueue.Enqueue(job);
            }
        }

        protected JOB_TYPE GetNextJob()
        {
            // The GetJob subscriber runs on each worker thread with no pool lock held, so it must
            // cope with concurrent calls from all workers.
            if (this.GetJob != null)
            {
                return this.GetJob();
            }
            else
            {
                lock (jobQueue)
                {
                    // The count check and Dequeue happen under one lock, so two workers never take
                    // the same job or dequeue from an empty queue.
                    if (jobQueue.Count > 0)
                    {
                        JOB_TYPE job = jobQueue.Dequeue();
                        return job;
                    }
                    else
                    {
                        // An empty queue yields default, which the worker loop reads as no work
                        // when JOB_TYPE is a reference type.
                        return default(JOB_TYPE);
                    }
                }
            }
        }

        /// <summary>
        /// Discards queued jobs only; jobs a worker has already taken still run.
        /// </summary>
        public void PurgeJobs()
        {
            lock (jobQueue)
            {
                jobQueue.Clear();
            }
        }

        /// <summary>
        /// The worker loop catches this as a quiet exit signal; it is never passed to
        /// ThreadException.
        /// </summary>
        public class ThreadSelfTerminateException : Exception
        {
            public ThreadSelfTerminateException()
                :
                base("Thread is self terminating")
            {
            }
        }

        /// <summary>
        /// Counts only the internal queue, not jobs waiting in a GetJob source.
        /// </summary>
        public int JobCount
        {
            get
            {
                lock (jobQueue)
                {
                    return jobQueue.Count;
                }
            }
        }

        /// <summary>
        /// Counts threads that have taken a number and not yet exited, not the length of the
        /// threads list.
        /// </summary>
        public int ThreadCount
        {
            get
            {
                lock (threads)
                {
                    return startedCount;
                }
            }
        }

        /// <summary>
        /// Counts flags, which stay set after a thread exits, so stopped threads count as idle.
        /// </summary>
        public int IdleThreadCount
        {
            get
            {
                lock (threads)
                {
                    int count = 0;
                    for (int i = 0; i < idleThreads.Count; i++)
                    {
                        if (idleThreads[i])
                        {
                            count++;
                        }
                    }
                    return count;
                }
            }
        }

        /// <summary>
        /// True when no thread is running a job, including when no threads have been started.
        /// </summary>
        public bool IsPoolIdle
        {
            get
            {
                lock (threads)
                {
                    for (int i = 0; i < idleThreads.Count; i++)
                    {
                        if (!idleThreads[i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Returns the fraction of threads marked working: with 4 flags and 1 working it returns
        /// 0.25, and with no flags at all it returns 1.
        /// </summary>
        public double GetThreadUsage()
        {
            lock (threads)
            {
                int count = 0;
                for (int i = 0; i < idleThreads.Count; i++)
                {
                    if (!idleThreads[i])
                    {
                        count++;
                    }
                }
                if (idleThreads.Count > 0)
                {
                    return (double)count / idleThreads.Count;
                }
                else
                {
                    return 1;
                }
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Blocks until every worker has exited, just as StopThreads does.
        /// </summary>
        public void Dispose()
        {
            this.StopThreads();
        }
        #endregion
    }

    /// <summary>
    /// Plain value holder with no behavior. [Serializable] lets the runtime serializer copy its
    /// private fields, so renaming a field changes the serialized form.
    /// </summary>
    [Serializable]
    public class TestCompany
    {
        private int m_CompanyId;
        /// <summary>
        ///CompanyId
        /// </summary>		
        public int CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }

        private Guid m_CompanyGuId;
        /// <summary>
        ///CompanyGuId
        /// </summary>		
        public Guid CompanyGuId
        {
            get { return m_CompanyGuId; }
            set { m_CompanyGuId = value; }
        }

        private string m_CompanyName;
        /// <summary>
        ///CompanyName
        /// </summary>		
        public string CompanyName
        {
            get { return m_CompanyName; }
            set { m_CompanyName = value; }
        }

        private string m_ContactName;
        /// <summary>
        ///ContactName
        /// </summary>		
        public string ContactName
        {
            get { return m_ContactName; }
            set { m_ContactName = value; }
        }

        private string m_ContactEmail;
        /// <summary>
        ///ContactEmail
        /// </summary>		
        public string ContactEmail
        {
            get { return m_ContactEmail; }
            set { m_ContactEmail = value; }
        }

        private DateTime m_ExpiredDate;
        /// <summary>
        ///ExpiredDate
        /// </summary>		
        public DateTime ExpiredDate
        {
            get { return m_ExpiredDate; }
            set { m_ExpiredDate = value; }
        }

        private string m_MemberCode;
        /// <summary>
        ///MemberCode
        /// </summary>		
        public string MemberCode
        {
            get { return m_MemberCode; }
            set { m_MemberCode = value; }
        }

        private int m_ServiceUserNum;
        /// <summary>
        ///ServiceUserNum
        /// </summary>		
        public int ServiceUserNum
        {
            get { return m_ServiceUserNum; }
            set { m_ServiceUserNum = value; }
        }

        private int m_MonitorUserNum;
        /// <summary>
        ///MonitorUserNum
        /// </summary>		
        public int MonitorUserNum
        {
            get { return m_MonitorUserNum; }
            set { m_MonitorUserNum = value; }
        }

        private int m_MaxConnectionNum;
        /// <summary>
        ///MaxConnectionNum
        /// </summary>		
        public int MaxConnectionNum
        {
            get { return m_MaxConnectionNum; }
            set { m_MaxConnectionNum = value; }
        }

        private int m_ServiceType;
        /// <summary>
        ///ServiceType
        /// </summary>		
        public int ServiceType
        {
            get { return m_ServiceType; }
            set { m_ServiceType = value; }
        }

        private bool m_deleted;
        /// <summary>
        ///deleted
        /// </summary>		
        public bool deleted
        {
            get { return m_deleted; }
            set { m_deleted = value; }
        }

        private int m_WebSiteId;
        /// <summary>
        ///WebSiteId
        /// </summary>		
        public int WebSiteId
        {
            get { return m_WebSiteId; }
            set { m_WebSiteId = value; }
        }
    }

    /// <summary>
    /// Holds a user's company, identity, socket session number, logon time and UserStastus status;
    /// it has no behavior of its own.
    /// </summary>
    [Serializable()]
    public class TestServiceUser
    {
        private int m_CompanyId;
        public int CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }

        private int m_UserId;
        public int UserId
        {
            get { return m_UserId; }
            set { m_UserId = value; }
        }

        private string m_UserName;
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        private string m_UserFullName;
        public string UserFullName
        {
            get { return m_UserFullName; }
            set { m_UserFullName = value; }
        }

        private int m_SocketSessionId;
        public int SocketSessionId
        {
            get { return m_SocketSessionId; }
            set { m_SocketSessionId = value; }
        }

        private DateTime m_LogonTime;
        public DateTime LogonTime
        {
            get { return m_LogonTime; }
            set { m_LogonTime = value; }
        }
        
        private UserStastus m_Status;
        public UserStastus Status
        {
            get { return m_Status; }
            set { m_Status = value; }
        }


    }

    /// <summary>
    /// Like TestMonitorUser, but it has MonitorId in place of UserId and adds GroupId.
    /// </summary>
    [Serializable()]
    public class TestMonitor
    {
        private int m_MonitorId;
        /// <summary>
        ///MonitorId
        /// </summary>		
        public int MonitorId
        {
            get { return m_MonitorId; }
            set { m_MonitorId = value; }
        }

        private string m_UserFullName;
        /// <summary>
        ///UserFullName
        /// </summary>		
        public string UserFullName
        {
            get { return m_UserFullName; }
            set { m_UserFullName = value; }
        }

        private string m_UserName;
        /// <summary>
        ///UserName
        /// </summary>	
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        private int m_SocketSessionId;
        /// <summary>
        ///SocketSessionId
        /// </summary>	
        public int SocketSessionId
        {
            get { return m_SocketSessionId; }
            set { m_SocketSessionId = value; }
        }

        private DateTime m_LogonTime;
        /// <summary>
        ///LogonTime
        /// </summary>		
        public DateTime LogonTime
        {
            get { return m_LogonTime; }
            set { m_LogonTime = value; }
        }

        private int m_CompanyId;
        /// <summary>
        ///CompanyId
        /// </summary>		
        public int CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }

        private int m_GroupId;
        /// <summary>
        ///GroupId
        /// </summary>	
        public int GroupId
        {
            get { return m_GroupId; }
            set { m_GroupId = value; }
        }

    }

    /// <summary>
    /// Has the same fields as TestAdministrator, but the two are separate types, so a value of one
    /// does not convert to the other.
    /// </summary>
    [Serializable()]
    public class TestMonitorUser
    {
        private int m_CompanyId;
        public int CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }

        private int m_UserId;
        public int UserId
        {
            get { return m_UserId; }
            set { m_UserId = value; }
        }

        private string m_UserName;
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        private string m_UserFullName;
        public string UserFullName
        {
            get { return m_UserFullName; }
            set { m_UserFullName = value; }
        }

        private int m_SocketSessionId;
        public int SocketSessionId
        {
            get { return m_SocketSessionId; }
            set { m_SocketSessionId = value; }
        }

        private DateTime m_LogonTime;
        public DateTime LogonTime
        {
            get { return m_LogonTime; }
            set { m_LogonTime = value; }
        }
    }

    [Serializable()]
    public class TestAdministrator
    {
        private int m_CompanyId;
        public int CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }

        private int m_UserId;
        public int UserId
        {
            get { return m_UserId; }
            set { m_UserId = value; }
        }

        private string m_UserName;
        public string UserName
        {
            get { return m_UserName; }
            set { m_UserName = value; }
        }

        private string m_UserFullName;
        public string UserFullName
        {
            get { return m_UserFullName; }
            set { m_UserFullName = value; }
        }

        private int m_SocketSessionId;
        public int SocketSessionId
        {
            get { return m_SocketSessionId; }
            set { m_SocketSessionId = value; }
        }

        private DateTime m_LogonTime;
        public DateTime LogonTime
        {
            get { return m_LogonTime; }
            set { m_LogonTime = value; }
        }
    }

    /// <summary>
    /// Value holder for one chat session. Until set, Guid fields read as Guid.Empty and DateTime
    /// fields as DateTime.MinValue, so an unset EndTime or TransferTo never reads as null.
    /// </summary>
    [Serializable()]
    public class TestChat
    {
        private Guid m_ChatSessionId;
        /// <summary>
        ///ChatSessionId
        /// </summary>		
        public Guid ChatSessionId
        {
            get { return m_ChatSessionId; }
            set { m_ChatSessionId = value; }
        }

        private string m_ChatId;
        /// <summary>
        ///ChatId
        /// </summary>		
        public string ChatId
        {
            get { return m_ChatId; }
            set { m_ChatId = value; }
        }

        /// <summary>
        /// A single char, not a string; nothing here limits which characters it may hold.
        /// </summary>
        private char m_Sender;
        /// <summary>
        ///Sender
        /// </summary>		
        public char Sender
        {
            get { return m_Sender; }
            set { m_Sender = value; }
        }

        private int m_CompanyId;
        /// <summary>
        ///CompanyId
        /// </summary>		
        public int CompanyId
        {
            get { return m_CompanyId; }
            set { m_CompanyId = value; }
        }

        private int m_WebSiteId;
        /// <summary>
        ///WebSiteId
        /// </summary>		
        public int WebSiteId
        {
            get { return m_WebSiteId; }
            set { m_WebSiteId = value; }
        }

        private DateTime m_CreateTime;
        /// <summary>
        ///CreatedDateTime
        /// </summary>		
        public DateTime CreateTime
        {
            get { return m_CreateTime; }
            set { m_CreateTime = value; }
        }
        private DateTime m_EndTime;
        /// <summary>
        ///EndDateTime
        /// </summary>		
        public DateTime EndTime
        {
            get { return m_EndTime; }
            set { m_EndTime = value; }
        }

        private DateTime m_LastActivate;
        /// <summary>
        ///LastActivateDateTime
        /// </summary>		
        public DateTime LastActivate
        {
            get { return m_LastActivate; }
            set { m_LastActivate = value; }
        }

        private Guid m_VisitorId;
        /// <summary>
        ///VisitorId
        /// </summary>		
        public Guid VisitorId
        {
            get { return m_VisitorId; }
            set { m_VisitorId = value; }
        }

        private int m_ServiceId;
        /// <summary>
        ///ServiceId
        /// </summary>		
        public int ServiceId
        {
            get { return m_ServiceId; }
            set { m_ServiceId = value; }
        }
        private Guid m_TransferFrom;
        /// <summary>
        ///TransferFrom
        /// </summary>		
        public Guid TransferFrom
        {
            get { return m_TransferFrom; }
            set { m_TransferFrom = value; }
        }

        private Guid m_TransferTo;
        /// <summary>
        ///TransferTo
        /// </summary>		
        public Guid TransferTo
        {
            get { return m_TransferTo; }
            set { m_TransferTo = value; }
        }

        private bool m_IsChatStart;
        /// <summary>
        ///IsChatStart
        /// </summary>		
        public bool IsChatStart
        {
            get { return m_IsChatStart; }
            set { m_IsChatStart = value; }
        }

        private bool m_IsChatEnd;
        /// <summary>
        ///IsChatEnd
        /// </summary>		
        public bool IsChatEnd
        {
            get { return m_IsChatEnd; }
            set { m_IsChatEnd = value; }
        }
        private string m_VisitorName;
        public string VisitorName
        {
            get { return m_VisitorName; }
            set { m_VisitorName = value; }
        }

        private string m_VisitorEmail;
        public string VisitorEmail
        {
            get { return m_VisitorEmail; }
            set { m_VisitorEmail = value; }
        }

        private string m_VisitorIP;
        public string VisitorIP
        {
            get { return m_VisitorIP; }
            set { m_VisitorIP = value; }
        }
    }


    /// <summary>
    /// One log entry, tied to its session through ChatSessionId; LogType is free text and nothing
    /// here limits its values.
    /// </summary>
    [Serializable()]
    public class TestChatLog
    {
        private Guid m_ChatSessionId;
        ///<summary>
        ///ChatSessionId
        /// </summary>		
        public Guid ChatSessionId
        {
            get { return m_ChatSessionId; }
            set { m_ChatSessionId = value; }
        }

        private string m_LogType;
        /// <summary>
        ///LogType
        /// </summary>		
        public string LogType
        {
            get { return m_LogType; }
            set { m_LogType = value; }
        }

        private char m_Sender;
        /// <summary>
        ///Sender
        /// </summary>		
        public char Sender
        {
            get { return m_Sender; }
            set { m_Sender = value; }
        }

        private int m_FontSize;
        /// <summary>
        ///FontSize
        /// </summary>		
        public int FontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        private string m_FontColor;
        /// <summary>
        ///FontColor
        /// </summary>		
        public string FontColor
        {
            get { return m_FontColor; }
            set { m_FontColor = value; }
        }

        private string m_Content;
        /// <summary>
        ///LogContent
        /// </summary>		
        public string Content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        private DateTime m_SendTime;
        /// <summary>
        ///SendTime
        /// </summary>		
        public DateTime SendTime
        {
            get { return m_SendTime; }
            set { m_SendTime = value; }
        }
    }

    /// <summary>
    /// The codes are strings, so compare them with string equality. They are static fields, not
    /// const, so they cannot serve as switch case labels.
    /// </summary>
    public static class MessageType
    {
        public static string Message = "0";
        public static string InputPrompting = "1";
        /// <summary>
        /// Declaration order does not follow value order: CancelInputPrompting is 5 while the
        /// fields below run 2 to 4, so check every existing value before picking a new code.
        /// </summary>
        public static string CancelInputPrompting = "5";
        public static string Nudge = "2";
        public static string SystemMessage = "3";
        public static string SystemMessageEndChat = "4";
        public static string File = "F";
        public static string SystemOperation = "9";
    }
    /// <summary>
    /// Integer codes from 0 to 11, each used once; like the message codes, they are static fields
    /// and cannot serve as switch case labels.
    /// </summary>
    public static class VisitorStatus
    {
        public static int UNKNOW = 0;
        public static int ViewPage = 1; //用户访问网页
        public static int Invited = 2;//用邀请
        public static int WaitChat = 3;//等待聊天
        public static int WaitTransfer = 4;//等待转移
        public static int FinishedTransfer = 5;
        public static int Chating = 6;
        public static int Offline = 7;
        public static int BlackList = 8;
        public static int Request = 9;
        public static int Away = 10;
        public static int DND = 11;
        public static int Waiting = WaitChat;
    }

    /// <summary>
    /// Each value equals its field name, so stored text can be matched back to its field by name.
    /// </summary>
    public static class OperationLogType
    {
        public static string TransferChat = "TransferChat";
        public static string AcceptTransfer = "AcceptTransfer";
        public static string RejectTransfer = "RejectTransfer";
        public static string VisitorLogout = "VisitorLogout";
        public static string ServiceLogout = "ServiceLogout";
        public static string BreakChat = "BreakChat";
        public static string DisableService = "DisableService";
        public static string LogoutService = "LogoutService";
        public static string AddToBlackList = "AddToBlackList";
    }

}
