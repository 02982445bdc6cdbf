// Runs first when ApplicationManager initializes: the namespaces every script uses.
var Mobile = importNamespace('DorteTia.Mobile');
var Model = importNamespace('DorteTia.Mobile.Model');
