-- Schema of the panel database: the tables and columns that the dump agent reads.

CREATE TABLE misc (param VARCHAR(255) PRIMARY KEY, val TEXT);

CREATE TABLE clients (id INT PRIMARY KEY, login VARCHAR(255), type VARCHAR(32), parent_id INT, description TEXT);

CREATE TABLE domains (id INT PRIMARY KEY, name VARCHAR(255), cl_id INT, webspace_id INT DEFAULT 0,
    description TEXT, adminDescription TEXT, resellerDescription TEXT);

CREATE TABLE sys_users (id INT PRIMARY KEY, login VARCHAR(255), password TEXT,
    password_type ENUM('plain', 'encrypted'));

CREATE TABLE hosting (dom_id INT PRIMARY KEY, sys_user_id INT, errdocs ENUM('false', 'true'));

CREATE TABLE RestrictedDomains (name VARCHAR(255));

CREATE TABLE Parameters (id INT, parameter VARCHAR(255), value TEXT);

CREATE TABLE DatabaseServers (id INT PRIMARY KEY, parameters_id INT);

CREATE TABLE DomainServices (dom_id INT, parameters_id INT);

CREATE TABLE mail (id INT PRIMARY KEY, mail_name VARCHAR(255), dom_id INT, description TEXT, userId INT);

CREATE TABLE mn_param (mn_id INT, param VARCHAR(255), val TEXT);

CREATE TABLE smb_users (id INT PRIMARY KEY, uuid VARCHAR(64), login VARCHAR(255), email VARCHAR(255), isLocked INT);

CREATE TABLE data_bases (id INT PRIMARY KEY, name VARCHAR(255), dom_id INT);

CREATE TABLE db_users (id INT PRIMARY KEY, login VARCHAR(255), db_id INT DEFAULT 0, dom_id INT);

CREATE TABLE DatabaseUserRemoteAccessRules (databaseUserId INT, type VARCHAR(16), ipAddress VARCHAR(64), mask VARCHAR(64));

-- Embedded data XML of the server (object_type 'server', object_id '0') and of domains.
CREATE TABLE embedded_data (object_type VARCHAR(32), object_id VARCHAR(64), data TEXT);

-- Instance info of an application installed on a domain: a sapp-installed XML document.
CREATE TABLE sapp_instances (id INT PRIMARY KEY, dom_id INT, instance_info TEXT);

CREATE TABLE smb_apsInstances (id INT PRIMARY KEY, registryResourceId VARCHAR(255));

CREATE TABLE Subscriptions (id INT PRIMARY KEY, object_id INT, object_type VARCHAR(32));

CREATE TABLE WordpressInstances (id INT PRIMARY KEY, subscriptionId INT, path VARCHAR(255), isIgnored INT, apsInstanceId INT);

CREATE TABLE WordpressInstancesDomains (wordpressInstanceId INT, domainId INT);

CREATE TABLE WordpressInstanceProperties (wordpressInstanceId INT, name VARCHAR(255), value TEXT);

CREATE TABLE DynamicIpSecurity (dom_id INT PRIMARY KEY, isDenyByConcurrentRequests INT, maxConcurrentRequests INT,
    isDenyByRequestRate INT, maxRequests INT, requestInterval INT);
