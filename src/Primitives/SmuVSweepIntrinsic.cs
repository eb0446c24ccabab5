using System.Xml.Serialization;
using Agilent.B1500.DataModels;
using Agilent.B1500.Instrumentation.Models.LormeTix.Intrinsics;
namespace Agilent.B1500.Instrumentation.Models.LormeTix.Primitives {
/// <summary>
/// Represents a common base class for SMU Voltage Sweep.
/// </summary>
[XmlRoot("SmuVSweepIntrinsic", Namespace="Agilent.B1500.Instrumentation.Models.LormeTix.Primitives")]
public abstract class SmuVSweepIntrinsic
: SetupIntrinsic, ISmuPrimVSweepIntrinsic, ISmuSyncVSweepIntrinsic {
/// <summary>
/// Resolution used to qualify the ratio, so a stored ratio is kept at 0.001 steps.
/// </summary>
protected const double ratioResolution=.001D;

private Smu primSmu;
private Smu syncSmu;
protected double offset;
protected double ratio;

/// <summary>
/// Values the constructor falls back to. Offset 0 and ratio 1 make the synchronous sweep follow the
/// primary sweep unchanged.
/// </summary>
public class Default {
public static readonly SmuVsRanging Ranging=SmuVsRanging.VsAuto;
public const int               Step=101;
public const double            Start=.0000D;
public const double            Stop=1.000D;
public const double            Offset=.0000D;
public const double            Ratio=1.000D;
public const double            Compliance=.100D;
public const double            PowerCompliance=.0000D;
}

/// <summary>
/// Creates a voltage sweep intrinsic which can be applied to the specified primary/synchronous SMUs.
/// </summary>
/// <param name="primSmu">A primary SMU.</param>
/// <param name="syncSmu">A synchronous SMU.</param>
protected SmuVSweepIntrinsic(Smu primSmu, Smu syncSmu) {
// The primary SMU is required. A null synchronous SMU is replaced by a VirtualSmu below, so
// syncSmu is never null after construction.
Throw.ForNull(primSmu);
this.primSmu=primSmu;
this.syncSmu=syncSmu==null ? new VirtualSmu() : syncSmu;
offset=Default.Offset;
ratio=Default.Ratio;
}

/// <summary>
/// Creates a clone.
/// </summary>
/// <param name="x">An original.</param>
protected SmuVSweepIntrinsic(SmuVSweepIntrinsic x)
:base(x) {
primSmu=x.primSmu;
syncSmu=x.syncSmu;
offset=x.offset;
ratio=x.ratio;
}

/// <summary>
/// Gets or sets a primary SMU.
/// </summary>
[XmlIgnore()]
public Smu PrimSmu {
// Unlike the constructor, both setters reject null instead of substituting a VirtualSmu.
get {return primSmu;}
set {primSmu=Verify.NotNull(value);}
}

/// <summary>
/// Gets a synchronous SMU.
/// </summary>
[XmlIgnore()]
public Smu SyncSmu {
get {return syncSmu;}
set {syncSmu=Verify.NotNull(value);}
}

/// <summary>
/// Gets the intrinsic traits of the primary SMU.
/// </summary>
[XmlIgnore()]
public virtual SmuTraits PrimTraits {
// Both traits getters dereference the SMU fields, which the constructor and setters keep non-null.
get {return primSmu.Traits;}
}

/// <summary>
/// Gets the intrinsic traits of the synchronous SMU.
/// </summary>
[XmlIgnore()]
public virtual SmuTraits SyncTraits {
get {return syncSmu.Traits;}
}

/// <summary>
/// Gets or sets the voltage offset of the synchronous SMU (in volts).
/// </summary>
public double OffsetIO {
// OffsetIO and RatioIO are the serialized forms. They store the raw value with no quantization and
// no SetSyncDomain call. The derived synchronous domain catches up on the next read of Offset,
// Ratio, Start or Stop through ISmuSyncVSweepIntrinsic.
get {return offset;}
set {offset=value;}
}

/// <summary>
/// Gets or sets the voltage ratio of the synchronous SMU (unitless).
/// </summary>
public double RatioIO {
get {return ratio;}
set {ratio=value;}
}

/// <summary>
/// Gets the sweep mode.
/// </summary>
[XmlIgnore()]
public SweepMode Mode {
// Worked out on every read from the subclass, never cached here.
get {return GetMode();}
}

/// <summary>
/// Gets or sets the sweep protocol for the primary SMU.
/// </summary>
[XmlIgnore()]
public IDescriptor Locus {
get {return GetLocus();}
set {SetLocus(value);}
}

/// <summary>
/// Gets the sweep protocol list for the primary SMU.
/// </summary>
[XmlIgnore()]
public IDescriptorSet Loci {
// Comes from SweepMode rather than from this instance, so every sweep offers the same protocol
// list.
get {return SweepMode.Loci;}
}

/// <summary>
/// Gets or sets the scale for the step definition.
/// </summary>
[XmlIgnore()]
public Series Scale {
get {return GetScale();}
set {SetScale(value);}
}

/// <summary>
/// Gets the scales for the step definition.
/// </summary>
[XmlIgnore()]
public SeriesSet Scales {
get {return GetScales();}
}

/// <summary>
/// Gets or sets the number of steps.
/// </summary>
[XmlIgnore()]
public int Step {
get {return GetStep();}
set {SetStep(value);}
}

/// <summary>
/// Gets the number of samples.
/// </summary>
[XmlIgnore()]
public int SampleCount {
// Derived on each read. With the default 101 steps and a mode coefficient of 2, this gives 202
// samples.
get {return GetStep()*GetMode().SampleCountCoeff;}
}

/// <summary>
/// The explicit interface members below can only be reached through ISmuPrimVSweepIntrinsic or
/// ISmuSyncVSweepIntrinsic. Each delegates to one abstract hook that the subclass supplies.
/// </summary>
[XmlIgnore()]
SmuVsRanging ISmuPrimVSweepIntrinsic.Ranging {
get {return GetPrimRanging();}
set {SetPrimRanging(value);}
}

[XmlIgnore()]
SmuVsRangingSet ISmuPrimVSweepIntrinsic.Rangings {
get {return GetPrimRangings();}
}

[XmlIgnore()]
IQualifiedDouble ISmuSyncVSweepIntrinsic.Offset {
get {return GetSyncOffset();}
set {SetSyncOffset(value);}
}

[XmlIgnore()]
IQualifiedDouble ISmuSyncVSweepIntrinsic.Ratio {
get {return GetSyncRatio();}
set {SetSyncRatio(value);}
}

[XmlIgnore()]
IQualifiedDouble ISmuPrimVSweepIntrinsic.Start {
get {return GetPrimStart();}
set {SetPrimStart(value);}
}

[XmlIgnore()]
IQualifiedDouble ISmuPrimVSweepIntrinsic.Stop {
get {return GetPrimStop();}
set {SetPrimStop(value);}
}

[XmlIgnore()]
IQualifiedDouble ISmuPrimVSweepIntrinsic.Compliance {
get {return GetPrimCompliance();}
set {SetPrimCompliance(value);}
}

[XmlIgnore()]
IQualifiedDouble ISmuPrimVSweepIntrinsic.PowerCompliance {
get {return GetPrimPowerCompliance();}
set {SetPrimPowerCompliance(value);}
}

[XmlIgnore()]
SmuVsRanging ISmuSyncVSweepIntrinsic.Ranging {
get {return GetSyncRanging();}
set {SetSyncRanging(value);}
}

[XmlIgnore()]
SmuVsRangingSet ISmuSyncVSweepIntrinsic.Rangings {
get {return GetSyncRangings();}
}

/// <summary>
/// Synchronous start and stop have no setter because they are derived from the primary sweep,
/// offset and ratio.
/// </summary>
[XmlIgnore()]
IQualifiedDouble ISmuSyncVSweepIntrinsic.Start {
get {
// Re-derive the domain before reading so the value reflects the current primary settings, offset
// and ratio.
SetSyncDomain();
return GetSyncStart();
}
}

[XmlIgnore()]
IQualifiedDouble ISmuSyncVSweepIntrinsic.Stop {
get {
SetSyncDomain();
return GetSyncStop();
}
}

[XmlIgnore()]
IQualifiedDouble ISmuSyncVSweepIntrinsic.Compliance {
get {return GetSyncCompliance();}
set {SetSyncCompliance(value);}
}

[XmlIgnore()]
IQualifiedDouble ISmuSyncVSweepIntrinsic.PowerCompliance {
get {return GetSyncPowerCompliance();}
set {SetSyncPowerCompliance(value);}
}

[XmlIgnore()]
SmuVsRanging ISmuPrimVSweepIntrinsic.RangingValue {
get {return GetPrimRangingValue();}
}

[XmlIgnore()]
double ISmuPrimVSweepIntrinsic.StartValue {
get {return GetPrimStartValue();}
}

[XmlIgnore()]
double ISmuPrimVSweepIntrinsic.StopValue {
get {return GetPrimStopValue();}
}

[XmlIgnore()]
double ISmuPrimVSweepIntrinsic.ComplianceValue {
get {return GetPrimComplianceValue();}
}

[XmlIgnore()]
double ISmuPrimVSweepIntrinsic.PowerComplianceValue {
get {return GetPrimPowerComplianceValue();}
}

[XmlIgnore()]
SmuVsRanging ISmuSyncVSweepIntrinsic.RangingValue {
get {return GetSyncRangingValue();}
}

[XmlIgnore()]
double ISmuSyncVSweepIntrinsic.StartValue {
get {return GetSyncStartValue();}
}

[XmlIgnore()]
double ISmuSyncVSweepIntrinsic.StopValue {
get {return GetSyncStopValue();}
}

[XmlIgnore()]
double ISmuSyncVSweepIntrinsic.ComplianceValue {
get {return GetSyncComplianceValue();}
}

[XmlIgnore()]
double ISmuSyncVSweepIntrinsic.PowerComplianceValue {
get {return GetSyncPowerComplianceValue();}
}

/// <summary>
/// Creates an instance of <c>ISmuVsRangePredicate</c>.
/// </summary>
/// <returns>Returns the new instance.</returns>
ISmuVsRangePredicate ISmuPrimVSweepIntrinsic.CreateRangePredicate() {
return CreatePrimRangePredicate();
}

/// <summary>
/// Creates a copy of the lead bias primitive.
/// </summary>
/// <returns>Returns the new instance.</returns>
SmuVBiasIntrinsic ISmuPrimVSweepIntrinsic.CreateLeadBias() {
return CreatePrimLeadBias();
}

/// <summary>
/// Creates an instance of <c>ISmuVsRangePredicate</c>.
/// </summary>
/// <returns>Returns the new instance.</returns>
ISmuVsRangePredicate ISmuSyncVSweepIntrinsic.CreateRangePredicate() {
return CreateSyncRangePredicate();
}

/// <summary>
/// Creates a copy of the lead bias primitive.
/// </summary>
/// <returns>Returns the new instance.</returns>
SmuVBiasIntrinsic ISmuSyncVSweepIntrinsic.CreateLeadBias() {
return CreateSyncLeadBias();
}

/// <summary>
/// Inspects the setup.
/// </summary>
/// <returns>Returns the inspected instance.</returns>
public abstract SmuVSweepIntrinsic Inspect();

/// <summary>
/// Converts the setup into instrument commands.
/// </summary>
/// <returns>Returns the commands.</returns>
public abstract ICommand[] ToCommands();

/// <summary>
/// Gets the sweep mode.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SweepMode GetMode();

/// <summary>
/// Gets the locus.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IDescriptor GetLocus();

/// <summary>
/// Sets the locus.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetLocus(IDescriptor value);

/// <summary>
/// Gets the scale.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract Series GetScale();

/// <summary>
/// Sets the scale.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetScale(Series value);

/// <summary>
/// Gets the scales.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SeriesSet GetScales();

/// <summary>
/// Gets the step.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract int GetStep();

/// <summary>
/// Sets the step.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetStep(int value);

/// <summary>
/// Gets the primary voltage range.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SmuVsRanging GetPrimRanging();

/// <summary>
/// Sets the primary voltage range.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetPrimRanging(SmuVsRanging value);

/// <summary>
/// Gets the primary voltage range set (all voltage ranges).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SmuVsRangingSet GetPrimRangings();

/// <summary>
/// Creates the predicate for the range adjustability of the primary voltage source.
/// </summary>
/// <returns>Returns the predicate.</returns>
protected abstract ISmuVsRangePredicate CreatePrimRangePredicate();

/// <summary>
/// Gets the primary start voltage.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IQualifiedDouble GetPrimStart();

/// <summary>
/// Sets the primary start voltage.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetPrimStart(IQualifiedDouble value);

/// <summary>
/// Gets the primary stop voltage.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IQualifiedDouble GetPrimStop();

/// <summary>
/// Sets the primary stop voltage.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetPrimStop(IQualifiedDouble value);

/// <summary>
/// Gets the primary compliance current.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IQualifiedDouble GetPrimCompliance();

/// <summary>
/// Sets the primary compliance current.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetPrimCompliance(IQualifiedDouble value);

/// <summary>
/// Gets the primary power compliance.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IQualifiedDouble GetPrimPowerCompliance();

/// <summary>
/// Sets the primary power compliance.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetPrimPowerCompliance(IQualifiedDouble value);

/// <summary>
/// Gets the synchronous voltage range.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SmuVsRanging GetSyncRanging();

/// <summary>
/// Sets the synchronous voltage range.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetSyncRanging(SmuVsRanging value);

/// <summary>
/// Gets the synchronous voltage range set (all voltage ranges).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SmuVsRangingSet GetSyncRangings();

/// <summary>
/// Creates the predicate for the range adjustability of the synchronous voltage source.
/// </summary>
/// <returns>Returns the predicate.</returns>
protected abstract ISmuVsRangePredicate CreateSyncRangePredicate();

/// <summary>
/// Transforms the primary sweep domain into the synchronous sweep domain.
/// </summary>
protected abstract void SetSyncDomain();

/// <summary>
/// Gets the minimum voltage range of the synchronous voltage source.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SmuVsRange GetMinimumSyncSourceRange();

/// <summary>
/// Gets the synchronous start voltage.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IQualifiedDouble GetSyncStart();

/// <summary>
/// Gets the synchronous stop voltage.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IQualifiedDouble GetSyncStop();

/// <summary>
/// Gets the synchronous compliance current.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IQualifiedDouble GetSyncCompliance();

/// <summary>
/// Sets the synchronous compliance current.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetSyncCompliance(IQualifiedDouble value);

/// <summary>
/// Gets the synchronous power compliance.
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract IQualifiedDouble GetSyncPowerCompliance();

/// <summary>
/// Sets the synchronous power compliance.
/// </summary>
/// <param name="value">The value.</param>
protected abstract void SetSyncPowerCompliance(IQualifiedDouble value);

/// <summary>
/// Gets the primary voltage range (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SmuVsRanging GetPrimRangingValue();

/// <summary>
/// Gets the primary start voltage (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract double GetPrimStartValue();

/// <summary>
/// Gets the primary stop voltage (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract double GetPrimStopValue();

/// <summary>
/// Gets the primary compliance current (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract double GetPrimComplianceValue();

/// <summary>
/// Gets the primary power compliance (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract double GetPrimPowerComplianceValue();

/// <summary>
/// Gets the synchronous voltage range (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract SmuVsRanging GetSyncRangingValue();

/// <summary>
/// Gets the synchronous start voltage (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract double GetSyncStartValue();

/// <summary>
/// Gets the synchronous stop voltage (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract double GetSyncStopValue();

/// <summary>
/// Gets the synchronous compliance current (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract double GetSyncComplianceValue();

/// <summary>
/// Gets the synchronous power compliance (translated value).
/// </summary>
/// <returns>Returns the value.</returns>
protected abstract double GetSyncPowerComplianceValue();

/// <summary>
/// Creates a copy of the primary lead bias primitive.
/// </summary>
/// <returns>Returns the new instance.</returns>
protected abstract SmuVBiasIntrinsic CreatePrimLeadBias();

/// <summary>
/// Creates a copy of the synchronous lead bias primitive.
/// </summary>
/// <returns>Returns the new instance.</returns>
protected abstract SmuVBiasIntrinsic CreateSyncLeadBias();

/// <summary>
/// Gets or sets the synchronous voltage offset.
/// </summary>
IQualifiedDouble GetSyncOffset() {
// The domain is derived first because the minimum synchronous source range, and so its resolution,
// depends on it.
SetSyncDomain();
// The offset is qualified at the finest resolution the synchronous source can output.
IQualifiedDouble x=SetupIntrinsic.CreateQualifiedDouble(offset, GetMinimumSyncSourceRange().Resolution);
// Write back the qualified value so the stored offset matches what is reported.
offset=x.Value;
// The offset may have changed, so the synchronous domain is derived again.
SetSyncDomain();
return x;
}
void SetSyncOffset(IQualifiedDouble value) {
// Null resets the offset to Default.Offset rather than keeping the old value.
offset=value==null ? Default.Offset : value.Value;
// Derive the domain with the raw offset so the minimum range below is chosen for it. Then
// quantize, and derive again so the domain uses the stored value.
SetSyncDomain();
offset=SetupIntrinsic.CreateQualifiedDouble(offset, GetMinimumSyncSourceRange().Resolution).Value;
SetSyncDomain();
}

/// <summary>
/// Gets or sets the synchronous voltage ratio.
/// </summary>
IQualifiedDouble GetSyncRatio() {
// Qualified at ratioResolution, so a ratio of 1.2345 is held to 0.001 steps.
IQualifiedDouble x=CreateQualifiedDouble(ratio, ratioResolution);
ratio=x.Value;
// The ratio may have been adjusted, so the synchronous domain is derived again before the value is
// returned.
SetSyncDomain();
return x;
}
void SetSyncRatio(IQualifiedDouble value) {
// Null resets the ratio to Default.Ratio, which is 1.
ratio=CreateQualifiedDouble(value==null ? Default.Ratio : value.Value, ratioResolution).Value;
SetSyncDomain();
}
}
}
