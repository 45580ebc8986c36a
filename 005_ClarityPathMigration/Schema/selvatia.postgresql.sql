-- The tables of the Clarity (SelvaTia) database that the path migration uses, for PostgreSQL.
CREATE TABLE IF NOT EXISTS "Project" ("Id" serial PRIMARY KEY, "WorkingFolder" text);
CREATE OR REPLACE VIEW "CollatedProject" AS SELECT "Id" FROM "Project";
CREATE TABLE IF NOT EXISTS "TaskSchedule" ("Id" serial PRIMARY KEY, "ProjectId" int NOT NULL REFERENCES "Project"("Id"), "Target" text);
CREATE TABLE IF NOT EXISTS "FileFilter" ("Id" serial PRIMARY KEY, "ProjectId" int NOT NULL REFERENCES "Project"("Id"), "Text" text);
CREATE TABLE IF NOT EXISTS "TaskActionParameter" ("Id" serial PRIMARY KEY, "ActionType" text, "ParameterName" text, "ParameterValue" text);
CREATE TABLE IF NOT EXISTS "ServerProcess" ("Id" serial PRIMARY KEY, "ProjectId" int NOT NULL REFERENCES "Project"("Id"), "Created" timestamp NOT NULL, "ActionType" text, "CreatedBy" text, "Status" text, "Log" text);
CREATE TABLE IF NOT EXISTS "SystemSetting" ("Name" text PRIMARY KEY, "Value" text);
