/*
 * Sends commands to an instrument control unit through an IDeviceIO and reads its responses,
 * keeping writes in step with the instrument's set-ready status and reads in step with its
 * data-ready status. Service requests from io, or status bytes read by polling, update the
 * dataReady and setReady wait handles and are passed on asynchronously to the InterlockOpened,
 * ErrorOccurred and ErrorUnhandled events. Most public operations hold a reentrant Mutex, so they
 * can call one another on the same thread, while a separate one-slot semaphore lets a caller hold
 * a longer context across several calls. Between OpenQueue and CloseQueue, Enqueue stores commands
 * as numbered programs on the instrument and runs them in batches instead of writing them
 * directly. A timer armed by the first enqueued XE command bounds how long online operation runs
 * before AssertOnline requires a license claim.
 */
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives
{
    using System;
    using System.Collections;
    using System.Text;
    using System.Threading;
    using Agilent.B1500.Instrumentation.Bus;
    using Agilent.B1500.Instrumentation.Bus.ServiceInterface;
    using E5270B = Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using Timeout = Agilent.B1500.Instrumentation.Bus.ServiceInterface.TimeoutException;
    using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
    using Agilent.B1500.License;
    using Agilent.B1500.License.ServiceInterface;

    /// <summary>
    /// The implemented interfaces all work on the same state, so writers, readers and queriers
    /// share one mutex, one set-ready handshake and one program queue.
    /// </summary>
    public class ControlUnitIO : IControlUnitIO, Spa.Primitives.IControlUnitIO, ICommandWriter, IResponseReader, IQuery
    {
        /// <summary>
        /// 3600 * 2000 ms is 7,200,000 ms, two hours. The timer uses this as both due time and
        /// period, but tmCallback disposes the timer on its first firing.
        /// </summary>
        private const int LICENSE_AUTHENTICATION_DELAY = 3600*2000;

        /// <summary>
        /// Defaults to asynchronous waiting, where reads wait on the data-ready event that service
        /// requests set.
        /// </summary>
        public ControlUnitIO(IDeviceIO io)
            : this(io, ResponseWaiting.Asynchronous)
        {
            ;
        }

        /// <summary>
        /// The waiting strategy is chosen once. Synchronous polls the status byte for data ready
        /// and reads records one at a time. Asynchronous waits on the event driven by service
        /// requests and reads all records in one block. Preset compares onRead with
        /// WaitForDataReady to decide whether data-ready service requests are enabled, so onRead
        /// must be assigned before Preset runs.
        /// </summary>
        public ControlUnitIO(IDeviceIO io, ResponseWaiting onRead)
        {
            this.io = Verify.NotNull<IDeviceIO>(io);
            this.ioMutex = new Mutex();
            this.contextLock = new Semaphore(1, 1);
            this.srq = new Queue();
            this.srqNotice = new Object();
            this.dataReady = new ManualResetEvent(false);
            // Starts signaled, so the first write can go out before any set-ready status byte has
            // arrived.
            this.setReady = new AutoResetEvent(true);

            this.onRead = onRead == ResponseWaiting.Synchronous? new IOHook(PollForDataReady): new IOHook(WaitForDataReady);
            this.readData = onRead == ResponseWaiting.Synchronous? new DataReading(ReadForEach): new DataReading(ReadAtOnce);

            // Each event starts with a no-op static handler, so the delegate fields are not null
            // when they are locked or enumerated.
            this.interlockOpened = new EventHandler(IntlkFallback);
            this.errorOccurred = new EventHandler(ErrorFallback);
            this.errorUnhandled = new EventHandler(ErrorHandlingFallback);

            // No line frequency is cached yet. Closing makes Enqueue write directly, and a
            // maxQueueIndex of Opening gives ResetQueue no programs to clear.
            this.xxLfqQR = null;
            this.queueIndex = QueueIndex.Closing;
            this.maxQueueIndex = QueueIndex.Opening;

            // The subscription is made before Preset, so status bytes raised while the preset
            // commands are applied already reach DispatchSrq.
            this.io.SrqAsserted += new SrqEventHandler(HandleSrq);

            this.fixtureModelDescriptorSupported = true;

            this.bAuthenticated = false;
            this.tmLicense = null;

            // If presetting the instrument fails, the subscription and wait handles are released
            // before rethrowing, because the caller never receives an object it could Close.
            try
            {
                Preset();
            }
            catch (Exception e) 
            {
                this.io.SrqAsserted -= new SrqEventHandler(HandleSrq);
                this.setReady.Close();
                this.dataReady.Close();
                this.contextLock.Close();
                this.ioMutex.Close();
                throw e;
            }

            // The license timer is created disabled (-1, -1) and is armed only by Enqueue when it
            // sees an XE command. Until then AssertOnline never asks for a license.
            this.bLicenseTimer = false;
            this.tmLicense = new Timer(new TimerCallback(tmCallback), this, -1, -1);

        }

        /// <summary>
        /// Performs the same setup as the two-argument constructor, but FixtureModelDescriptor then
        /// reports false.
        /// </summary>
        public ControlUnitIO(IDeviceIO io, ResponseWaiting onRead, E5270B.MainFrameFwRevision revision)
            : this(io, onRead)
        {
            this.fixtureModelDescriptorSupported = false;
        }        
        
        /// <summary>
        /// Handlers are added and removed while locking the current delegate value. The no-op
        /// fallback stays in the invocation list.
        /// </summary>
        public event EventHandler InterlockOpened
        {
            add { lock(this.interlockOpened) this.interlockOpened += value; }
            remove { lock(this.interlockOpened) this.interlockOpened -= value; }
        }

        public event EventHandler ErrorOccurred
        {
            add { lock(this.errorOccurred) this.errorOccurred += value; }
            remove { lock(this.errorOccurred) this.errorOccurred -= value; }
        }

        public event EventHandler ErrorUnhandled
        {
            add { lock(this.errorUnhandled) this.errorUnhandled += value; }
            remove { lock(this.errorUnhandled) this.errorUnhandled -= value; }
        }

        /// <summary>
        /// The getter returns the cached query result when one exists. The setter writes the value
        /// and then queries the instrument again, so the cache holds what the instrument reports
        /// rather than what was requested.
        /// </summary>
        public E5270B.XxLfq.Frequencies LineFrequency
        {
            get { return GetLineFrequency(); }
            set 
            { 
                SetLineFrequency(value); 
                this.xxLfqQR = QueryLineFrequency();
            }
        }

        /// <summary>
        /// Determines the support of fixture model descriptor functionality. Returns true if it is supported, false otherwise.
        /// </summary>
        public bool FixtureModelDescriptor
        {
            get { return this.fixtureModelDescriptorSupported; }
        }

        /// <summary>
        /// Undoes the constructor's subscription and closes the wait handles before closing io. The
        /// guarded methods would afterwards wait on a closed mutex, so the object cannot be used
        /// again.
        /// </summary>
        public void Close()
        {
            this.io.SrqAsserted -= new SrqEventHandler(HandleSrq);
            this.setReady.Close();
            this.dataReady.Close();
            this.contextLock.Close();
            this.ioMutex.Close();
            this.io.Close();
        }

        /// <summary>
        /// Authentication is attempted only after an XE command has armed the timer and the timer
        /// has fired and been cleared. Once a claim has succeeded, bAuthenticated stays true and
        /// later calls do nothing.
        /// </summary>
        public void AssertOnline()
        {
            if (this.bLicenseTimer && this.tmLicense == null && !this.bAuthenticated)
            {
                this.authenticateLicense();
            }
        }

        /// <summary>
        /// Clears the device at the io level, then re-sends the preset commands, because a device
        /// clear may drop the status-enable and mode settings.
        /// </summary>
        public void Clear()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.io.Clear();
                this.Preset();
            }
            finally
            { 
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Preset runs in finally, so the preset setup is written again even if the reset command
        /// fails.
        /// </summary>
        public void Reset()
        {
            this.ioMutex.WaitOne();
            try
            {
                try
                {
                    this.Write(rst.ToCommandString());
                }
                finally
                {
                    this.Preset();
                }
            } 
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Discards unread input on the host side, then sends bc through the set-ready handshake.
        /// </summary>
        public void ClearBuffer()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.io.ClearReadBuffer();
                this.Write(bc);
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Keeps sending the current-error query and parsing the reply until the reported error
        /// number is 0. The nested Write and ReadAsString calls take ioMutex again, which a Mutex
        /// allows for the thread that owns it.
        /// </summary>
        public void ClearError()
        {
            this.ioMutex.WaitOne();
            try
            {
                do
                {
                    this.Write(errQ);
                }
                while (E5270B.ErrQR.Parse(this.ReadAsString()).ErrorCode.Number != 0);
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Waits until indication for (READ) issue.
        /// This method does not read status byte register.
        /// </summary>
        /// <param name="timeout">Specifies timeout span.</param>
        /// <returns>Returns true if ready for issue, false on timeout.</returns>
        public bool WaitForIssue(TimeSpan timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                // Polling spans double each pass. With a timeout of 10 ms the checks happen at
                // elapsed 0, 1, 3 and 7 ms; elapsed then becomes 15 and the loop ends with false.
                TimeSpan polling = TimeSpan.FromMilliseconds(1e+00);
                TimeSpan elapsed = TimeSpan.Zero;
                for (; elapsed <= timeout; elapsed += polling, polling += polling)
                {
                    lock (this.srq.SyncRoot)
                    {
                        // While service-request notifications are still pending, waits on the
                        // queue's lock for one polling span instead of judging readiness, and
                        // skips the sleep.
                        if (this.srq.Count > 0)
                        {
                            Monitor.Wait(this.srq.SyncRoot, polling);
                            continue;
                        }
                        else if ( this.setReady.WaitOne(TimeSpan.Zero, false) )
                        {
                            this.setReady.Set();
                            return true;
                        }
                    }
                    Thread.Sleep(polling);
                }
                
                return false;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends bc, then a wait query carrying the timeout in seconds. The read is allowed
        /// io.Timeout plus that span, for example 2000 + 10000 = 12000 ms. A state of 0 means
        /// success, and an io timeout yields false instead of an exception.
        /// </summary>
        public bool WaitForZero(TimeSpan timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.Write(bc);
                this.Write(new E5270B.WzQ(timeout.TotalSeconds));
                int state = E5270B.WzQR.Parse(this.ReadAsString(this.io.Timeout + (int)timeout.TotalMilliseconds)).State;
                return state == 0;
            }
            catch (Timeout)
            {
                return false;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Uses waitZeroTimeout: 10 s, or the milliseconds given in STA_WAITZERO_TIMEOUT.
        /// </summary>
        public bool WaitForZero()
        {
            return this.WaitForZero(waitZeroTimeout);
        }
        
        /// <summary>
        /// Takes ioMutex so the extended-mode command does not interleave with another thread's
        /// traffic.
        /// </summary>
        public void EnterExtendedCommandMode()
        { 
            this.ioMutex.WaitOne();
            try
            {
                this.EnableExtendedCommandMode();
            }
            finally 
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public void ExitExtendedCommandMode()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.DisableExtendedCommandMode();
            }
            finally 
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Writes straight to io and bypasses WaitForSetReady, so this command goes out even while
        /// a previous command has not reported set ready.
        /// </summary>
        public void WriteAb()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.io.Write(ab.ToCommandString());
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// A null command makes ToCommandString throw NullReferenceException, which is rethrown as
        /// ArgumentNullException. The string overload then performs the set-ready handshake.
        /// </summary>
        public void Write(E5270B.ICommand command)
        {
            this.ioMutex.WaitOne();
            try
            {
                try
                {
                    Write(command.ToCommandString());
                }
                catch (NullReferenceException)
                {
                    throw new ArgumentNullException();
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// The timeout applies only to the io write. io.Timeout is restored afterwards.
        /// </summary>
        public void Write(E5270B.ICommand command, int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                try
                {
                    Write(command.ToCommandString(), timeout);
                }
                catch (NullReferenceException)
                {
                    throw new ArgumentNullException();
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Sends Scr for every program number from 1001 through maxQueueIndex, the index last
        /// written by Enqueue, and then returns to direct writes. If nothing was enqueued,
        /// maxQueueIndex is 1000 and no command is written.
        /// </summary>
        public void ResetQueue()
        {
            this.ioMutex.WaitOne();
            try
            {
                for (int programNumber = 1001; programNumber <= this.maxQueueIndex; programNumber++)
                {
                    Write(new E5270B.Scr(programNumber).ToCommandString());
                }
                this.queueIndex = QueueIndex.Closing;
                this.maxQueueIndex = QueueIndex.Opening;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Makes Enqueue store commands as programs numbered from 1001. Programs already stored are
        /// neither run nor cleared.
        /// </summary>
        public void OpenQueue()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.queueIndex = QueueIndex.Opening;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns Enqueue to direct writes. Programs already stored are not run by this call.
        /// </summary>
        public void CloseQueue()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.queueIndex = QueueIndex.Closing;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Tries the feature names in order and stops at the first one that can be claimed. Any
        /// exception other than FunctionNotLicensedException propagates unchanged.
        /// </summary>
        private void authenticateLicense()
        {
            string[] feature = {
                                   "extensionSupportB1505A",
                                   "extensionUpdateB1505A",
                                   "extensionSupportB1500A",
                                   "extensionUpdateB1500A",
                                   "extensionSupportE5270B",
                                   "extensionUpdateE5270B", 
                                   "extensionSupportB2901A",
                                   "extensionUpdateB2901A", 
                                   "extensionSupportB2902A", 
                                   "extensionUpdateB2902A",
                                   "extensionSupportB2911A",
                                   "extensionUpdateB2911A",
                                   "extensionSupportB2912A",
                                   "extensionUpdateB2912A",
                                   "extensionSupportB2901BL",
                                   "extensionUpdateB2901BL",
                                   "extensionSupportB2901B",
                                   "extensionUpdateB2901B",
                                   "extensionSupportB2902B",
                                   "extensionUpdateB2902B",
                                   "extensionSupportB2910BL",
                                   "extensionUpdateB2910BL",
                                   "extensionSupportB2911B",
                                   "extensionUpdateB2911B",
                                   "extensionSupportB2912B",
                                   "extensionUpdateB2912B"
                               };

            // Collects the names of the rejected features, separated by " / ", for the final
            // exception.
            StringBuilder fc = new StringBuilder();
            string delim = string.Empty;
            for (int i = 0; i < feature.Length; i++)
            {
                try
                {
                    // Claiming any one feature is enough. The claim is disposed at once by the
                    // using block, and only the flag is kept.
                    using (IFeature f = Feature.Claim(LicenseServiceProvider.CreateFeatureDescriptor(feature[i])))
                    {
                        bAuthenticated = true;
                        // authenticated
                        break;
                    }
                }
                catch (FunctionNotLicensedException fnle)
                {
                    fc.Append(delim).Append(fnle.Feature);
                    delim = " / ";
                }
            }
            // Reached with bAuthenticated false only when every feature was rejected, so the
            // message lists all of them.
            if (!bAuthenticated)
                throw new FunctionNotLicensedException(fc.ToString(), "Online Operation for E5260A/70B");

        }

        /// <summary>
        /// Runs programs 1001 through the current index and restarts numbering at Opening, but only
        /// when the current index lies in the program-number range the traits define. Otherwise
        /// nothing is written.
        /// </summary>
        public void FlushQueue()
        {
            this.ioMutex.WaitOne();
            try
            {
                if (E5270B.ProgramMemoryTraits.ProgramNumber.SystemArea.InRange(this.queueIndex))
                {
                    Write(new E5270B.Ru(1001, this.queueIndex).ToCommandString());
                    this.queueIndex = QueueIndex.Opening;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Returns false when the command was written directly and true when it was stored as a
        /// program. A stored command runs only when a later Enqueue wraps the queue or when
        /// FlushQueue runs it.
        /// </summary>
        public bool Enqueue(E5270B.ICommand command)
        {
            this.ioMutex.WaitOne();
            try
            {
                if (command == null)
                    throw new ArgumentNullException();

                // The first XE command seen while the timer exists and is not yet armed starts the
                // two-hour license window. Later XE commands do not restart it.
                if (!this.bLicenseTimer && this.tmLicense != null)
                {
                    if (command.PeekMnemonic() == "XE")
                    {
                        this.bLicenseTimer = true;
                        this.tmLicense.Change(LICENSE_AUTHENTICATION_DELAY, LICENSE_AUTHENTICATION_DELAY);
                    }
                }
                // The queue is closed, so the command goes to the instrument now.
                if (this.queueIndex == QueueIndex.Closing)
                {
                    Write(command.ToCommandString());
                    return false;
                }
                else if (this.queueIndex == 2000)
                {
                    Write(new E5270B.Ru(1001, 2000).ToCommandString());
                    this.queueIndex = QueueIndex.Opening;
                }
                // The index is incremented before St is built, so after OpenQueue the first
                // command is stored as program 1001. St, the command and End are written in that
                // order to define one program.
                Write(new E5270B.St(this.queueIndex = this.queueIndex+(1)).ToCommandString());
                Write(command.ToCommandString());
                Write(new E5270B.End().ToCommandString());

                this.maxQueueIndex = this.queueIndex;
                return true;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Stores all the commands as a single program, so they run together. Unlike the
        /// single-command overload, it does not inspect mnemonics and never arms the license timer.
        /// </summary>
        public bool Enqueue(E5270B.ICommand[] commands)
        {
            this.ioMutex.WaitOne();
            try
            {
                Throw.ForNullArgs(commands);
                if (this.queueIndex == QueueIndex.Closing)
                {
                    for (int c = 0; c < commands.Length; c++)
                        Write(commands[c].ToCommandString());
                    return false;
                }
                else if (this.queueIndex == 2000)
                {
                    Write(new E5270B.Ru(1001, 2000).ToCommandString());
                    this.queueIndex = QueueIndex.Opening;
                }
                Write(new E5270B.St(this.queueIndex = this.queueIndex + (1)).ToCommandString());
                for (int d = 0; d < commands.Length; d++)
                    Write(commands[d].ToCommandString());
                Write(new E5270B.End().ToCommandString());

                this.maxQueueIndex = this.queueIndex;
                return true;
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// onRead blocks until data ready is seen. If that does not happen within io.Timeout, it
        /// throws io's timeout exception before any read is attempted.
        /// </summary>
        public int ReadAsInt()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(this.io.Timeout);
                return this.io.ReadAsInt();
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
       
        /// <summary>
        /// The same timeout bounds the data-ready wait and the read. io.Timeout is swapped only for
        /// the read and restored in finally.
        /// </summary>
        public int ReadAsInt(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(timeout);
                int span = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;

                    return this.io.ReadAsInt();
                }
                finally
                {
                    this.io.Timeout = span; 
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        public string ReadAsString()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(this.io.Timeout);
                return this.io.ReadAsString();
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            } 
        }

        public string ReadAsString(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(timeout);
                int span = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                   
                    return this.io.ReadAsString();
                }
                finally
                {
                    this.io.Timeout = span; 
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            } 
        }


        /// <summary>
        /// Switches io's list separator to a comma for this read only, so the reply splits on
        /// commas, then restores the caller's separator.
        /// </summary>
        public string[] ReadCsvAsStringArray()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(this.io.Timeout);
                string previousSeparator = this.io.ListSeparator;
                try
                {
                    this.io.ListSeparator = ','.ToString();

                    return this.io.ReadListAsStringArray();
                }
				finally
				{
					this.io.ListSeparator = previousSeparator;
				}
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        public string[] ReadCsvAsStringArray(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(timeout);
                int span = this.io.Timeout;
                string previousSeparator = this.io.ListSeparator;
                try
                {
                    this.io.Timeout = timeout;
                    this.io.ListSeparator = ','.ToString();

                    return this.io.ReadListAsStringArray();
                }
				finally
				{
					this.io.ListSeparator = previousSeparator;
					this.io.Timeout = span;
				}
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        /// <summary>
        /// Same as the CSV read, but the reply is split on semicolons.
        /// </summary>
        public string[] ReadSsvAsStringArray()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(this.io.Timeout);
                string previousSeparator = this.io.ListSeparator;
                try
                {
                    this.io.ListSeparator = ';'.ToString();

                    return this.io.ReadListAsStringArray();
                }
                finally
                {
                    this.io.ListSeparator = previousSeparator;
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }
        
        public string[] ReadSsvAsStringArray(int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(timeout);
                int span = this.io.Timeout;
                string previousSeparator = this.io.ListSeparator;
                try
                {
                    this.io.Timeout = timeout;
                    this.io.ListSeparator = ';'.ToString();

                    return this.io.ReadListAsStringArray();
                }
				finally
				{
					this.io.ListSeparator = previousSeparator;
					this.io.Timeout = span; 
				}
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Waits for data ready, then reads exactly the number of bytes io returns for count.
        /// </summary>
        public byte[] ReadAsByteArray(int count)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(this.io.Timeout);
                return this.io.ReadAsByteArray(count);
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            } 
        }

        public byte[] ReadAsByteArray(int count, int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.onRead(timeout);
                int span = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;

                    return this.io.ReadAsByteArray(count);
                }
                finally
                {
                    this.io.Timeout = span; 
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            } 
        }

        /// <summary>
        /// Arguments are checked before the mutex is taken. The records are parsed by readData,
        /// which is ReadAtOnce or ReadForEach depending on the constructor. The result is the
        /// number of records added to buffer, which can be fewer than count.
        /// </summary>
        public int Read(E5270B.DataFmtAscH13DCollection buffer, int count)
        {
            if (buffer == null)
                throw new ArgumentNullException();
            if (count < 0)
                throw new ArgumentOutOfRangeException();

            this.ioMutex.WaitOne();
            try
            {
                return this.readData(buffer, count, this.io.Timeout);
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            } 
        }

        public int Read(E5270B.DataFmtAscH13DCollection buffer, int count, int timeout)
        {
            if (buffer == null)
                throw new ArgumentNullException();
            if (count < 0)
                throw new ArgumentOutOfRangeException();

            this.ioMutex.WaitOne();
            try
            {
                return this.readData(buffer, count, timeout);
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            } 
        }

        /// <summary>
        /// The write, the wait and the read happen under one mutex hold, so no other thread can
        /// read this response. A null command surfaces as ArgumentNullException.
        /// </summary>
        public string QueryAsString(E5270B.ICommand command)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.Write(command.ToCommandString());
                this.onRead(this.io.Timeout);
                return this.io.ReadAsString();
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            } 
        }

        /// <summary>
        /// The one timeout bounds the write, the data-ready wait and the read. io.Timeout is
        /// restored after the read.
        /// </summary>
        public string QueryAsString(E5270B.ICommand command, int timeout)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.Write(command.ToCommandString(), timeout);
                this.onRead(timeout);
                int span = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    return this.io.ReadAsString();
                }
                finally
                {
                    this.io.Timeout = span; 
                }
            }
            catch (NullReferenceException)
            {
                throw new ArgumentNullException();
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            } 
        }

        /// <summary>
        /// Holding the returned object keeps other LockContext callers out until it is disposed. It
        /// does not block the ioMutex-guarded calls. The semaphore has one slot and is not
        /// reentrant, so a second LockContext on the same thread waits until the timeout. A failed
        /// acquisition is reported as io's timeout exception.
        /// </summary>
        public IDisposable LockContext(TimeSpan timeout)
        {
            try
            {
                return new Context(this.contextLock, timeout);
            }
            catch (Context.LockTimeoutException)
            {
                this.ThrowIOTimeoutException(timeout);
                return null;
            }
        }

        /// <summary>
        /// Uses the fixed 10 s lockContextTimeout.
        /// </summary>
        public IDisposable LockContext()
        {
            return this.LockContext(lockContextTimeout);
        }

        private void ThrowIOTimeoutException(TimeSpan timeout)
		{
			this.ThrowIOTimeoutException((int)timeout.TotalMilliseconds);
		}

		/// <summary>
		/// io.Timeout is set to the span that actually elapsed, so io raises its timeout exception
		/// under that span. The previous value is restored in finally even though the call throws.
		/// </summary>
		private void ThrowIOTimeoutException(int timeout)
		{
            int span = this.io.Timeout;
            try
            {
                this.io.Timeout = timeout;
                this.io.ThrowTimeoutException();
            }
            finally
            {
                this.io.Timeout = span; 
            }
        }

        /// <summary>
        /// Asynchronous strategy. Each record takes 17 bytes, 16 characters plus one separator, so
        /// count 3 reads 51 bytes in a single call after one data-ready wait.
        /// </summary>
        private int ReadAtOnce(E5270B.DataFmtAscH13DCollection buffer, int count, int timeout)
        {
            this.onRead(timeout);
            int span = this.io.Timeout;
            try
            {
                this.io.Timeout = timeout;
                // The block is split on commas, CR and LF, so both separators and the line
                // terminator break it into records.
                string[] records = new String(Encoding.ASCII.GetChars(this.io.ReadAsByteArray(17 * count))).Split(',', '\r', '\n');
                int result = 0;
                // Records are taken from the front until the first entry shorter than 16
                // characters, such as the empty string between CR and LF. Everything after that
                // entry is ignored.
                for (; result < records.Length && records[result].Length >= 16; result++)
                    buffer.Add(new E5270B.DataFmtAscH13D(records[result]));
                return result;
            }
            finally
            {
                this.io.Timeout = span;
            }
        }

        /// <summary>
        /// Synchronous strategy. Each 17-byte record is fetched after its own data-ready wait, and
        /// its trailing CR and LF are trimmed before parsing.
        /// </summary>
        private int ReadForEach(E5270B.DataFmtAscH13DCollection buffer, int count, int timeout)
        {
            string delimitor = "\r\n";
            for (int result = 0; result < count; result++)
            {
                this.onRead(timeout);
                int span = this.io.Timeout;
                try
                {
                    this.io.Timeout = timeout;
                    byte[] bytes = this.io.ReadAsByteArray(17);
                    // A short read ends the loop early. The return value is the number of records
                    // already added.
                    if (bytes.Length < 16)
                        return result;
                    buffer.Add(new E5270B.DataFmtAscH13D(new String(Encoding.ASCII.GetChars(bytes)).TrimEnd(delimitor.ToCharArray())));
                }
                finally
                {
                    this.io.Timeout = span; 
                }
            }
            return count;
        }

        /// <summary>
        /// Called by io when it raises a service request. The raw status byte is wrapped and
        /// handled exactly like one read by polling.
        /// </summary>
        private void HandleSrq(object sender, SrqEventArgs args)
        {
            this.DispatchSrq(new E5270B.StatusByte(args.StatusByte));
        }

        /// <summary>
        /// Each status byte adds one entry to srq before any work is done. EndSrqNotice removes it
        /// when notification completes, so srq.Count is the number of notifications still in
        /// progress.
        /// </summary>
        private void DispatchSrq(E5270B.StatusByte stb)
        {
            lock (this.srq.SyncRoot)
            {
                this.srq.Enqueue(stb);
            }
            try
            {
                // dataReady follows the bit both ways, so a status byte without data ready resets
                // it and later reads wait again.
                this.AssertDataReady(stb.DataReady);
                if (stb.SetReady)
                    this.AssertSetReady();
                // Notification runs asynchronously, so the caller is not held up by event
                // subscribers. EndSrqNotice receives the delegate as async state to finish the
                // call.
                SrqNotice asyncInvocation = new SrqNotice(NotifySrq);
                asyncInvocation.BeginInvoke(stb, new AsyncCallback(EndSrqNotice), asyncInvocation);
            }
            catch
            {
                lock (this.srq.SyncRoot)
                {
                    if (this.srq.Count > 0)
                        this.srq.Dequeue();
                }
                throw;
            }
        }

        /// <summary>
        /// The srqNotice lock makes status bytes notify one at a time. Interlock-open handlers run
        /// before error handlers.
        /// </summary>
        private void NotifySrq(E5270B.StatusByte stb)
        {
            lock (this.srqNotice)
            {
                if (stb.InterlockOpen)
                    NotifyInterlockOpen();
                if (stb.Error)
                    NotifyError();
            }
        }

        /// <summary>
        /// Exceptions from the notification are swallowed. One srq entry is always removed
        /// afterwards, even though it may not be the entry this notification added, because only
        /// the count is used.
        /// </summary>
        private void EndSrqNotice(IAsyncResult result)
        {
            SrqNotice invocation = (SrqNotice)result.AsyncState;
            try
            {
                try
                {
                    invocation.EndInvoke(result);
                }
                catch
                {
                    /* empty */
                }
            }
            finally
            {
                lock (this.srq.SyncRoot)
                {
                    if (this.srq.Count > 0)
                        this.srq.Dequeue();
                }
            }
        }

        /// <summary>
        /// Each subscriber is called separately and its exceptions are ignored, so one failing
        /// handler does not stop the rest. The list also contains the no-op fallback.
        /// </summary>
        private void NotifyInterlockOpen()
        {
            lock (this.interlockOpened)
            {
                EventArgs eventArgument = new EventArgs();
                Delegate[] subscribers = this.interlockOpened.GetInvocationList();
                for (int n = 0; n < subscribers.Length; n++)
                {
                    EventHandler notify = (EventHandler)subscribers[n];
                    try
                    {
                        notify(this, eventArgument);
                    }
                    catch
                    {
                        /* empty */
                    }
                }
            }
        }

        /// <summary>
        /// ErrorUnhandled subscribers are called only when ErrorOccurred has no subscriber besides
        /// its fallback.
        /// </summary>
        private void NotifyError()
        {
            lock (this.errorOccurred)
            {
                EventArgs eventArgument = new EventArgs();
                Delegate[] subscribers = this.errorOccurred.GetInvocationList();
                for (int q = 0; q < subscribers.Length; q++)
                {
                    EventHandler notify = (EventHandler)subscribers[q];
                    try
                    {
                        notify(this, eventArgument);
                    }
                    catch
                    {
                        /* empty */
                    }
                }

                // With no external handler the list holds just the fallback, so Length is 1 and
                // ErrorUnhandled fires. One added handler makes Length 2, and the method returns
                // here.
                if (subscribers.Length > 1)
                    return;

                lock (this.errorUnhandled)
                {
                    subscribers = this.errorUnhandled.GetInvocationList();
                    for (int p = 0; p < subscribers.Length; p++)
                    {
                        EventHandler notify = (EventHandler)subscribers[p];
                        try
                        {
                            notify(this, eventArgument);
                        }
                        catch
                        {
                            /* empty */
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All writes go straight to io, so Preset neither waits for nor consumes the set-ready
        /// signal. Data-ready service requests are enabled only in asynchronous mode, where
        /// WaitForDataReady depends on them. Interlock, set-ready and error requests are always
        /// enabled.
        /// </summary>
        private void Preset()
        {
            E5270B.Cm cm = new E5270B.Cm();
            cm.Mode = E5270B.Switch.Off;
            this.io.Write(cm.ToCommandString());
            this.io.Write(new E5270B.Ach().ToCommandString());

            E5270B.Sre command = new E5270B.Sre();
            // Delegate equality compares target and method, so this is true exactly when the
            // constructor chose WaitForDataReady.
            command.Enabling.DataReady = this.onRead.Equals(new IOHook(WaitForDataReady));
            command.Enabling.InterlockOpen = true;
            command.Enabling.SetReady = true;
            command.Enabling.Error = true;
            this.io.Write(command.ToCommandString());

            this.io.Write(new E5270B.XxEnter().ToCommandString());
            this.io.Write(new E5270B.XxEnter(null).ToCommandString());
        }

        /// <summary>
        /// The instrument is queried only when no cached result exists. The first call fills the
        /// cache.
        /// </summary>
        private E5270B.XxLfq.Frequencies GetLineFrequency()
        {
            if (this.xxLfqQR != null)
                return this.xxLfqQR.Frequency;
            return (this.xxLfqQR = this.QueryLineFrequency()).Frequency;
        }

        /// <summary>
        /// The extended mode entered for the query is left in finally, even if the query or the
        /// parsing fails.
        /// </summary>
        private E5270B.XxLfqQR QueryLineFrequency()
        {
            this.ioMutex.WaitOne();
            try
            {
                this.EnableExtendedCommandMode();
                try
                {
                    this.Write(bc.ToCommandString());
                    E5270B.XxLfqQ command = new E5270B.XxLfqQ();
                    this.Write(command.ToCommandString());
                    // Reads through io directly, without the data-ready wait that onRead would
                    // perform.
                    return E5270B.XxLfqQR.Parse(this.io.ReadAsString());
                }
                finally
                {
                    this.DisableExtendedCommandMode();
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Clears the cache so the next get queries again. The LineFrequency setter refills it at
        /// once.
        /// </summary>
        private void SetLineFrequency(E5270B.XxLfq.Frequencies value)
        {
            this.ioMutex.WaitOne();
            try
            {
                this.EnableExtendedCommandMode();
                try
                {
                    E5270B.XxLfq command = new E5270B.XxLfq();
                    command.Frequency = value;
                    this.Write(command.ToCommandString());
                    this.xxLfqQR = null;
                }
                finally
                {
                    this.DisableExtendedCommandMode();
                }
            }
            finally
            {
                this.ioMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Callers are expected to hold ioMutex already. This method takes no lock of its own.
        /// </summary>
        private void EnableExtendedCommandMode()
        {
            E5270B.XxEnter command = new E5270B.XxEnter();
            this.Write(command.ToCommandString());
        }

        private void DisableExtendedCommandMode()
        {
            E5270B.XxEnter command = new E5270B.XxEnter(null);
            this.Write(command.ToCommandString());
        }

        /// <summary>
        /// WaitForSetReady consumes the set-ready signal, and a later status byte reporting set
        /// ready restores it. If the io write fails, the signal is restored here so the next write
        /// is not blocked forever.
        /// </summary>
        private void Write(string value)
        {
            this.WaitForSetReady();
            try
            {
                this.io.Write(value);
            }

            catch
            {
                this.AssertSetReady();
                throw;
            }
        }

        /// <summary>
        /// io.Timeout is saved before the set-ready wait and restored in finally. The caller's
        /// timeout therefore covers only the io write, not the wait.
        /// </summary>
        private void Write(string value, int timeout)
        {
            int span = this.io.Timeout;
            this.WaitForSetReady();
            try
            {
                this.io.Timeout = timeout;
                this.io.Write(value);
            }
            catch
            {
                this.AssertSetReady();
                throw;
            }
            finally
            {
                this.io.Timeout = span;
            }
        }

        /// <summary>
        /// Byte-array counterpart of the string write, with the same set-ready handshake.
        /// </summary>
        private void Write(byte[] value)
        {
            this.WaitForSetReady();
            try
            {
                this.io.Write(value);
            }
            catch
            {
                this.AssertSetReady();
                throw;
            }
        }

        private void Write(byte[] value, int timeout)
        {
            int span = this.io.Timeout;
            this.WaitForSetReady();
            try
            {
                this.io.Timeout = timeout;
                this.io.Write(value);
            }
            catch
            {
                this.AssertSetReady();
                throw;
            }
            finally
            {
                this.io.Timeout = span;
            }
        }

        /// <summary>
        /// Each time the one-second wait expires, the status byte is read directly and dispatched.
        /// If that byte reports set ready, DispatchSrq sets the event and the next wait succeeds.
        /// This keeps writes moving when no service request arrives.
        /// </summary>
        private void WaitForSetReady()
        {
            while (!this.setReady.WaitOne(setReadyPollingSpan, false))
            {
                DispatchSrq(new E5270B.StatusByte(this.io.ReadStatusByte()));
            }
        }

        private void AssertSetReady()
        {
            this.setReady.Set();
        }

        /// <summary>
        /// Relies entirely on DispatchSrq setting dataReady from a service request or an earlier
        /// poll.
        /// </summary>
        private void WaitForDataReady(int timeout)
        {
            if (this.dataReady.WaitOne(timeout, false))
                return;
            ThrowIOTimeoutException(timeout);
        }
        
        /// <summary>
        /// Reads the status byte on every pass and waits with doubling spans capped at
        /// dataReadyPollingMaxSpan. With a timeout of 100 ms the waits are 1, 2, 4, 8, 16 and 32 ms
        /// while elapsed reaches 2, 6, 14, 30, 62 and 126, so six status reads happen before the
        /// timeout is thrown.
        /// </summary>
        private void PollForDataReady(int timeout)
        {
            TimeSpan polling = TimeSpan.FromMilliseconds(1e+00);
            TimeSpan elapsed = TimeSpan.Zero;
            TimeSpan duration = TimeSpan.FromMilliseconds(timeout);
            while (elapsed <= duration)
            {
                DispatchSrq(new E5270B.StatusByte(this.io.ReadStatusByte()));
                if (this.dataReady.WaitOne(polling, false))
                    return;
                polling += polling < dataReadyPollingMaxSpan? polling: TimeSpan.Zero;
                elapsed += polling;
            }
            ThrowIOTimeoutException(timeout);
        }

        private void AssertDataReady(bool value)
        {
            if (value)
            {
                this.dataReady.Set();
            }
            else
            {
                this.dataReady.Reset();
            }
        }

        /// <summary>
        /// A scoped hold on the one-slot contextLock semaphore, released by Dispose or, failing
        /// that, by the finalizer.
        /// </summary>
        private sealed class Context : System.IDisposable
        {
            private readonly Object sync;
            private readonly Semaphore semaphore;

            public sealed class LockTimeoutException: System.ApplicationException
            {
                public LockTimeoutException()
                {
                    return;
                }
            }

            /// <summary>
            /// The semaphore is stored only after it has been acquired. A timed-out attempt leaves
            /// the field null, and the finalizer then releases nothing.
            /// </summary>
            public Context(Semaphore semaphore, TimeSpan timeout)
            {
                this.sync = new object();
                if (!Typesafe.ThrowForNull<Semaphore>(semaphore).WaitOne(timeout, false))
                    throw new LockTimeoutException();
                this.semaphore = semaphore;
            }

            /// <summary>
            /// Releases the slot if the owner never disposed the context, so an abandoned context
            /// does not hold the lock forever.
            /// </summary>
            ~Context()
            {
                lock (this.sync)
                {
                    this.Dispose(false);
                }
            }

            /// <summary>
            /// On the finalizer path, failures are swallowed, because an exception there would
            /// escape on the finalizer thread.
            /// </summary>
            private void Dispose(bool disposing)
            {
                if (disposing)
                {
                    this.semaphore.Release();
                    GC.SuppressFinalize(this);
                }
                else
                {
                    try
                    {
                        if (this.semaphore != null)
                        {
                            this.semaphore.Release();
                        }
                    }
                    catch
                    {
                        ;
                    }
                }
            }

            /// <summary>
            /// Implemented explicitly, so callers release the lock through a using block or a cast
            /// to IDisposable.
            /// </summary>
            void IDisposable.Dispose()
            {
                lock (this.sync)
                {
                    this.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Selects the waiting strategy: Asynchronous waits on the data-ready event driven by
        /// service requests, and Synchronous polls the status byte.
        /// </summary>
        public enum ResponseWaiting
        {
            Asynchronous = 0,
            Synchronous = 1,
        }

        /// <summary>
        /// Returns the number of records added to buffer.
        /// </summary>
        private delegate int DataReading(E5270B.DataFmtAscH13DCollection buffer, int count, int timeout);
        private delegate void IOHook(int timeout);
        private delegate void SrqNotice(E5270B.StatusByte stb);

        /// <summary>
        /// Runs once when the type initializes. A missing variable or unparsable text falls back to
        /// 10 s, and a valid value is read as milliseconds.
        /// </summary>
        private static TimeSpan PredicateWaitZeroTimeout()
        {
            TimeSpan result = TimeSpan.FromSeconds(10e+00);
            try
            {
                string environ = Environment.GetEnvironmentVariable("STA_WAITZERO_TIMEOUT");
                return environ == null ? result : TimeSpan.FromMilliseconds(int.Parse(environ));
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// Each one-second expiry in WaitForSetReady triggers a manual status-byte read.
        /// </summary>
        private static readonly TimeSpan setReadyPollingSpan = TimeSpan.FromSeconds(1e+00);
        /// <summary>
        /// Caps the doubling poll span in PollForDataReady at 64 ms.
        /// </summary>
        private static readonly TimeSpan dataReadyPollingMaxSpan = TimeSpan.FromMilliseconds(6.4e+01);

        private static readonly TimeSpan waitZeroTimeout = PredicateWaitZeroTimeout();
        private static readonly TimeSpan lockContextTimeout = TimeSpan.FromSeconds(10e+00);
        
        /// <summary>
        /// Shared command instances that several methods reuse for their fixed command strings.
        /// </summary>
        private static readonly E5270B.Rst rst = new E5270B.Rst();
        private static readonly E5270B.Ab ab = new E5270B.Ab();
        private static readonly E5270B.Bc bc = new E5270B.Bc();
        private static readonly E5270B.ErrQ errQ = new E5270B.ErrQ(E5270B.ErrQ.Modes.Current);

        private IDeviceIO io;
        private Mutex ioMutex;
        private Semaphore contextLock;
        /// <summary>
        /// Holds one status byte per notification still in progress. Only its count is read, by
        /// WaitForIssue.
        /// </summary>
        private Queue srq;
        private Object srqNotice;
        /// <summary>
        /// Manual reset: stays set across reads until a status byte without data ready resets it.
        /// </summary>
        private ManualResetEvent dataReady;
        /// <summary>
        /// Auto reset: each successful wait consumes the signal, so only one write proceeds per
        /// set-ready indication.
        /// </summary>
        private AutoResetEvent setReady;
        private IOHook onRead;
        private DataReading readData;
        private EventHandler interlockOpened;
        private EventHandler errorOccurred;
        private EventHandler errorUnhandled;

        /// <summary>
        /// Cached line-frequency query result. Null means the next get must query the instrument.
        /// </summary>
        private E5270B.XxLfqQR xxLfqQR;
        /// <summary>
        /// The last program number written by Enqueue. It is Opening (1000) when a queue is open
        /// and empty, and Closing (2001) when commands are written directly.
        /// </summary>
        private int queueIndex;
        private int maxQueueIndex;

        /// <summary>
        /// Specifies the support of fixture model descriptor functionality.
        /// </summary>
        private bool fixtureModelDescriptorSupported;

        /// <summary>
        /// Becomes null once the two-hour window has passed. AssertOnline reads that, together with
        /// bLicenseTimer, as the signal to authenticate.
        /// </summary>
        private Timer tmLicense;
        private bool bLicenseTimer;
        private bool bAuthenticated;

        /// <summary>
        /// Fires once after the window expires. It stops and disposes the timer and clears the
        /// field that AssertOnline checks.
        /// </summary>
        private void tmCallback(object obj)
        {
            ControlUnitIO p = (ControlUnitIO)obj;
            p.tmLicense.Change(-1, -1);
            p.tmLicense.Dispose();
            p.tmLicense = null;
        }

        public void SetStep(int i)
        {
        }

        /// <summary>
        /// Opening is one below the first program number 1001. Closing is one past 2000, the last
        /// number used before Enqueue wraps.
        /// </summary>
        private class QueueIndex
        {
            public const int Opening = 1000;
            public const int Closing = 2001;
        }

        /// <summary>
        /// No-op handlers that keep each event delegate non-null.
        /// </summary>
        private static void IntlkFallback(object obj, EventArgs args)
        {

        }

        private static void ErrorFallback(object obj, EventArgs args)
        {

        }

        private static void ErrorHandlingFallback(object obj, EventArgs args)
        {

        }
    }
}
