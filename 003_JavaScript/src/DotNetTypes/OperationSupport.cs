using System.Collections.Generic;

namespace InstantVBLogic;

