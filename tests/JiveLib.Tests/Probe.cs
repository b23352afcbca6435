using Xunit;
public class Probe {
 [Fact] public void Ctor() { try { var c = typeof(JiveLib.JiveLogic).GetConstructor(new[]{typeof(string)}); c.Invoke(new object[]{"1"}); } catch (System.Exception e) { System.IO.File.WriteAllText("/tmp/probe.txt", e.ToString()); } }
 }
