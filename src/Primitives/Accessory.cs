/*
 * Holds an accessory's LED switch state and the ASU SMUs it applies to, and sends that state to
 * the instrument over a control unit I/O link. Setting LedSwitch first normalizes and stores the
 * descriptor. Then, only if an identification query reports the expected mainframe model, it
 * writes one Sal command per non-null ASU SMU channel. The list of offered switch values is empty
 * unless ASU SMUs or a selector entry are present. Assign(Accessory) makes two instances share the
 * same stored LED state.
 */
using System;
using Agilent.B1500.DataModels;
using Agilent.B1500.InterOpModels;
using Agilent.B1500.Instrumentation.Bus;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
using Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface;

namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
    public class Accessory : AutoMarshalByRefObject, IAccessory {

        /// <summary>
        /// A mutable box around a value so several Accessory instances can hold one shared
        /// reference. After Assign(Accessory), an LED change made through either object is seen
        /// through both.
        /// </summary>
        private class Socket<T> {
            public T Value;
            public Socket(T value) {
                Value = value;
            }
        }

        private IControlUnitIO cuio;
        private AsHrSmuCollection asHrSmus;
        private Socket<Switch> ledSwitch;
        private SelectorPortWrapperProviderCollector selectorPortProviderCollector;

        public Accessory()
            : this(new NullControlUnitIO(), new AsHrSmuCollection()) {
        }

        public Accessory(IControlUnitIO cuio)
            : this(cuio, new AsHrSmuCollection()) {
        }

        public Accessory(IControlUnitIO cuio, AsHrSmuCollection asHrSmus) {
            Throw.ForNullArgs(cuio, asHrSmus);
            this.cuio = cuio;
            this.asHrSmus = asHrSmus;
            ledSwitch = new Socket<Switch>(Switch.On);
            selectorPortProviderCollector = new SelectorPortWrapperProviderCollector();
        }

        #region IAccessory メンバ
                
        Agilent.B1500.DataModels.IDescriptor Agilent.B1500.Instrumentation.Models.LormeTix.Primitives.ServiceInterface.IAccessory.LedSwitch {
            get { return LedSwitch; }
            set { LedSwitch = value; }
        }
        
        public IDescriptor LedSwitch {
            get { return GetLedSwitch(); }
            set {
                SetLedSwitch(value);
                SwitchAsuLeds();
            }
        }

        IDescriptorSet IAccessory.LedSwitches {
            get { return LedSwitches; }
        }

        public IDescriptorSet LedSwitches {
            get { return GetLedSwitches(); }
        }

        public ISelectorPortWrapperProviderCollector SelectorPortMapProvider {
            get { return selectorPortProviderCollector; }
        }	
    
        #endregion

        public void Assign(AsHrSmuCollection asHrSmus) {
            Throw.ForNullArgs(asHrSmus);
            this.asHrSmus = asHrSmus;
        }

        /// <summary>
        /// Copies the I/O link, the LED socket reference and the selector collector from x, but
        /// keeps this instance's own asHrSmus. It returns this so calls can be chained.
        /// </summary>
        public Accessory Assign(Accessory x) {
            Throw.ForNull(x);
            cuio = x.cuio;
            ledSwitch = x.ledSwitch;
            selectorPortProviderCollector = x.selectorPortProviderCollector;
            return this;
        }


        private IDescriptor GetLedSwitch() {
            return ledSwitch.Value;
        }

        /// <summary>
        /// Any descriptor not found in Switch.Set is stored as Switch.On instead of being rejected.
        /// </summary>
        private void SetLedSwitch(IDescriptor value) {
            int i = Switch.Set.IndexOf(value);
            ledSwitch.Value = i < 0 ? Switch.On : Switch.Set[i];
        }

        private IDescriptorSet GetLedSwitches() {
            return IsLedSwitchOperable() ? Switch.Set : new SwitchSet(new Switch[0]);
        }

        /// <summary>
        /// Returns without writing anything when the model check fails. Otherwise it skips null
        /// entries in the collection and sends the current stored value to each remaining channel.
        /// </summary>
        private void SwitchAsuLeds() {
            if(!CheckMainFrameE5270()) {
                return;
            }
            for(int i = 0; i < asHrSmus.Count; i++) {
                AsHrSmu asu = asHrSmus[i];
                if(asu != null) {
                    cuio.Write(new Sal(asu.Channel, ledSwitch.Value));
                }
            }
        }

        /// <summary>
        /// The full Switch.Set is offered only when at least one ASU SMU is assigned or the
        /// collector's selector entry is not null.
        /// </summary>
        private bool IsLedSwitchOperable() {
            return asHrSmus.Count > 0 || !selectorPortProviderCollector.AgN1258A.IsNull;
        }

        /// <summary>
        /// Any exception from clearing, writing or parsing is swallowed and treated as an empty
        /// identification. A communication failure therefore yields false instead of propagating.
        /// </summary>
        private bool CheckMainFrameE5270() {
            IdnQR idnQR = null;
            try {
                cuio.ClearBuffer();
                cuio.Write(new IdnQ());
                idnQR = IdnQR.Parse(cuio.ReadCsvAsStringArray());
            } catch {
                idnQR = idnQR ?? IdnQR.Empty;
            }
            if(idnQR.Model.Equals("E5270B")){
                return true;
            }
            return false;
        }

    }
}
