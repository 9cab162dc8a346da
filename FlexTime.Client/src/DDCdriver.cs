/*
 * Holds a driver identifier and its display name, built directly or from 'driver,name' text as
 * SetParameter passes it.
 */
namespace FlexTime.Client {
  using System;

  public class DDCdriver {
    private string driver = "";
    private string name = "";

    public DDCdriver(string csv) {
      string[] values = csv.Split(new char[] { ',' });
      // 'drv' alone uses 'drv' as the name too; parts after the second are ignored.
      this.driver = values.Length > 0 ? values[0] : "";
      this.name = values.Length > 1 ? values[1] : this.driver;
    }

    public DDCdriver(string driver, string name) {
      this.driver = driver;
      this.name = name;
    }

    public string Driver {
      get { return this.driver; }
    }

    public string Name {
      get { return this.name; }
    }
  }
}
